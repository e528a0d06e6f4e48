/*
 * Contract returning a sequence of language strings; it takes no parameters.
 */
using Elberix.Flow.Client.Portal2.Misc;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    public interface IFlowServerLanguageProvider
    {
        IEnumerable<string> Get();
    }
}
