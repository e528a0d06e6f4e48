/*
 * Grid column kinds, several of them aliases sharing a value.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    public enum GridColumnType
    {
        Text,
        Numeric,
        ValueList,
        Checkbox,
        Computed,
        SingleSelection,
        MultiSelection,
        /// <summary>
        /// Radio and Action equal SingleSelection (5), Selection equals MultiSelection (6),
        /// DefaultStatic equals Computed (4); aliases cannot be separate switch cases.
        /// </summary>
        Radio = SingleSelection,
        Action = SingleSelection,
        Selection = MultiSelection,
        DefaultStatic = Computed
    }
}
