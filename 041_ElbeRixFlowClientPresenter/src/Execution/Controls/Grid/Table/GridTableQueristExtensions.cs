using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;

/// <summary>
/// Both helpers re-enumerate SelectedRows() on every call, so a result holds only for the selection
/// at that moment.
/// </summary>
public static class GridTableQueristExtensions {
    /// <summary>
    /// Returns whether one or more rows have been selected.
    /// </summary>
    public static bool HasSelectedRows(this IGridTableQuerist querist) =>
        querist.SelectedRows().Any();

    /// <summary>
    /// Returns the number of rows which have been selected.
    /// </summary>
    public static int NumberOfSelectedRows(this IGridTableQuerist querist) =>
        querist.SelectedRows().Count();
}
