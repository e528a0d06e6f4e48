using System.Collections.Generic;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Language
{
    /// <summary>
    /// A text given in several languages, each a variable string.
    /// </summary>
    public interface IMultilanguageString
    {
        VariableString this[string language] { get; }

        /// <summary>
        /// The text in the first of the given languages that has one.
        /// </summary>
        VariableString FirstOrEmpty(IEnumerable<string> languageCodes);
    }
}
