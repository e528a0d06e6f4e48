/*
 * Contract returning a sequence of language strings; it takes no parameters.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    public interface ITranslationStorageLanguageProvider
    {
        IEnumerable<string> Get();
    }
}
