using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Common.Step
{
    /// <summary>
    /// A text template that a control resolves again whenever the values it depends on change,
    /// e.g. a row text built from the row's cells.
    /// </summary>
    public interface ILiveValue
    {
        /// <summary>
        /// The names of the values the template reads.
        /// </summary>
        IEnumerable<string> Dependencies { get; }

        /// <summary>
        /// True when nothing has to be supplied at resolve time.
        /// </summary>
        bool OnlyOutsideDependencies { get; }

        Task<string> ResolveToString(Dictionary<string, string> dependencyValues);

        Task<IEnumerable<KeyValuePair<string, string>>> ResolveToKeyValueList(Dictionary<string, string> dependencyValues);

        Task<Dictionary<string, string>> ResolveToValidationResult(Dictionary<string, string> dependencyValues);
    }
}
