/*
 * Lists the operator strings for search predicates: text matches, equality and ordered
 * comparisons.
 */
namespace ElbeRix.Portal.DTO.Query
{
    public static class SearchPredicateOperator
    {
        #region Public Fields

        /// <summary>
        /// These are plain static fields rather than const, so any code may reassign them at run
        /// time.
        /// </summary>
        public static string Contains = "contains";

        public static string DoesNotContain = "doesnotcontain";

        public static string EndsWith = "endswith";

        public static string StartsWith = "startswith";

        public static string Equal = "eq";

        public static string NotEqual = "neq";

        public static string Gt = "gt";

        public static string Lt = "lt";

        public static string Gte = "gte";

        public static string Lte = "lte";

        #endregion
    }
}
