/*
 * Contract with one parameterless void Build step, so any result is a side effect.
 */
namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    public interface IPortalTranslationBuilder
    {
        void Build();
    }
}
