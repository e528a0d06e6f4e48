using System.Text.RegularExpressions;

namespace Elberix.Flow.Client.Portal2.Misc.ExtensionMethods
{
    /// <summary>
    /// String helpers for query templates.
    /// </summary>
    public static class StringExtenstions
    {

        /// <summary>
        /// Returns true if the query-string contains variables in the form {key}
        /// </summary>
        /// <param name="query"></param>
        /// <returns>Returns true if the query-string contains any variables in the form {key}</returns>
        public static bool ContainsVariable(this string query)
        {
            if (string.IsNullOrEmpty(query))
                return false;

            // The lazy quantifier matches each {key} on its own and needs at least one character,
            // so "{}" does not count.
            var regex = "\\{.+?\\}";

            return Regex.IsMatch(query, regex);
        }
    }
}
