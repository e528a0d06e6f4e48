namespace ElbeRix.Framework.Search
{
    /// <summary>
    /// Contains the matched text and make informations for a workflow or workflow part.
    /// </summary>
    public class SearchMatch
    {
        /// <summary>
        /// Holds the context snippet built by WorkflowSearch, which may carry "..." at either end.
        /// </summary>
        public SearchMatch(string textMatch)
        {
            TextMatch = textMatch;
        }

        /// <summary>
        /// Contains a small part of the expression searched for around the search term.
        /// </summary>
        public string TextMatch { get; private set; }
    }
}
