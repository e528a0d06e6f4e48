using System.Collections.Generic;
using ElbeRix.Workflow.Scripting;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Language
{
    /// <summary>
    /// A multilanguage string that is in the context of a variable scope, it can only
    /// contain variable references to variables that are usages in the provided variable scope.
    /// </summary>
    public class ScopedMultilanguageString : IMultilanguageString, IExpressionContainer
    {
        /// <summary>
        /// Holds a reference to the wrapped string, so every change made through this wrapper,
        /// including Strings and the indexer, lands in that shared instance.
        /// </summary>
        private readonly MultilanguageString str;
        private readonly VariableUsage scope;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopedMultilanguageString"/> class.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <param name="scope">The scope.</param>
        public ScopedMultilanguageString(MultilanguageString str, VariableUsage scope)
        {
            this.str = str;
            this.scope = scope;
        }

        /// <summary>
        /// Checks the expressions.
        /// </summary>
        /// <param name="variableSpace">The variable space.</param>
        public void CheckExpressions(WorkflowVariableCollection variableSpace)
        {
            // Unlike MultilanguageString.CheckExpressions(variableSpace), which passes no scope,
            // this always passes the scope given at construction.
            str.CheckExpressions(variableSpace, scope);
        }

        /// <summary>
        /// Gets the giben string in the first language available in the given languages.
        /// </summary>
        /// <param name="languageCodes">The language codes.</param>
        /// <returns>String in the first language specified, or first non-empty string if the first specified language does not exist in the multi-language string.</returns>
        public VariableString FirstOrEmpty(IEnumerable<string> languageCodes)
        {
            // Languages resolve exactly as in the wrapped instance; the scope plays no part in
            // lookup.
            return str.FirstOrEmpty(languageCodes);
        }

        /// <summary>
        /// Gets the variable references.
        /// </summary>
        /// <returns>A list of <see cref="WorkflowVariableReference"/>.</returns>
        public IEnumerable<WorkflowVariableReference> GetVariableReferences()
        {
            return str.GetVariableReferences();
        }

        /// <summary>
        /// Sets the languages.
        /// </summary>
        /// <param name="languageCodes">The language codes.</param>
        public void SetLanguages(IEnumerable<string> languageCodes)
        {
            str.SetLanguages(languageCodes);
        }

        /// <summary>
        /// Gets or sets the strings contained in this multilanguage string.
        /// </summary>
        /// <value>
        /// The strings.
        /// </value>
        public List<MultilanguageString.LanguageString> Strings
        {
            get
            {
                return str.Strings;
            }
            set
            {
                // Replaces the list on the wrapped instance, not on a copy.
                str.Strings = value;
            }
        }

        /// <summary>
        /// Gets or sets the string with the given language.
        /// </summary>
        /// <value>
        /// The string associated with <paramref name="language" />.
        /// </value>
        /// <param name="language">The language.</param>
        /// <returns>String in the first language specified, or first non-empty string if the first specified language does not exist in the multi-language string.</returns>
        public VariableString this[string language]
        {
            // Same lookup as the wrapped indexer, including the fallback to "en" and then to the
            // first entry.
            get { return str[language]; }
            set { str[language] = value; }
        }
    }
}
