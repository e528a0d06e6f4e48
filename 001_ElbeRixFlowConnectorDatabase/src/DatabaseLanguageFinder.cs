/*
 * Builds compiled regexes that find prefixed variable names, each with an optional "#type" suffix,
 * in database query text.
 */
using System;
using System.Text.RegularExpressions;

namespace ElbeRix.Flow.Connector.Database
{
    internal class DatabaseLanguageFinder
    {
        internal DatabaseLanguageFinder(char parameterPrefix)
        {
            // The lookbehind rejects a prefix preceded by another prefix, so with '@' "@@x" yields
            // no match; "cleanup" spans the whole "#type" suffix.
            VariableFinder = new Regex(String.Format("(?<!{0}){1}(?<name>\\w+)(?<cleanup>#(?<type>\\w+))?", parameterPrefix, parameterPrefix), RegexOptions.Compiled);
            // Needs exactly one space after DECLARE, matched in any letter case.
            DeclareFinder = new Regex(String.Format("DECLARE {0}(?<name>\\w+)(?<cleanup>#(?<type>\\w+))?", parameterPrefix), RegexOptions.Compiled | RegexOptions.IgnoreCase);
        }

        public Regex VariableFinder { get; }

        public Regex DeclareFinder { get; }
    }
}
