namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    /// <summary>
    /// The user interface mode for grid presenters.
    /// </summary>
    public enum GridSelectionMode
    {
        /// <summary>
        /// None means rows cannot be selected; Multi allows several selected rows at once.
        /// </summary>
        None,
        Single,
        Multi,
        SingleSelect = Single,
        MultiSelect = Multi
    }
}
