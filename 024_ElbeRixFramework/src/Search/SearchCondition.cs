namespace ElbeRix.Framework.Search
{
    /// <summary>
    /// Search term plus flags choosing which kinds of match (assignment, variable usage, other) are
    /// reported.
    /// </summary>
    public class SearchCondition
    {
        public SearchCondition(string searchTerm, bool assignments, bool usage, bool other)
        {
            SearchTerm = searchTerm;
            Assignments = assignments;
            Usage = usage;
            Other = other;
        }

        /// <summary>
        /// Contains the term that's being looked for.
        /// </summary>
        public string SearchTerm { get; private set; }

        /// <summary>
        /// Search assignments.
        /// </summary>
        public bool Assignments { get; private set; }

        /// <summary>
        /// Search all assignments that use a variable.
        /// </summary>
        public bool Usage { get; private set; }

        /// <summary>
        /// Search assignments that don't use a variable.
        /// </summary>
        public bool Other { get; private set; }
    }
}
