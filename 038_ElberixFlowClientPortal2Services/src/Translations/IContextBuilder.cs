/*
 * Contract that builds a translation Context from an element, with an update step taking the same
 * element.
 */
using Elberix.Flow.Client.Portal2.Dto.Translations;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    public interface IContextBuilder<in T>
    {
        Context Build(T element);
        void Update(T element);
    }
}
