/*
 * Contract for building translation key strings from an optional id combined with a prefix or
 * element.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Common
{
    public interface ITranslationKeyUniqueIdentifierProvider
    {
        string GetPortletConfigurationKey(int? id, string configurationKeyPrefix, string text = null);
        string GetKey(string element, int? id);
    }
}
