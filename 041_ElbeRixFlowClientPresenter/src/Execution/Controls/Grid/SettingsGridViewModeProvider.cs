/*
 * Remembers each grid's view mode as a string in the settings store, keyed per grid identifier,
 * and falls back to the given default when nothing is stored.
 */
using ElbeRix.Flow.Client.Presenter.Settings;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;

public class SettingsGridViewModeProvider(ISettingsStore store, GridViewMode defaultViewMode)
    : IGridViewModeProvider
{
    public GridViewMode Get(string gridIdentifier)
    {
        return store.GetString(GetKey(gridIdentifier)).Select(Parse).Otherwise(defaultViewMode);
    }

    public void Put(string gridIdentifier, GridViewMode value)
    {
        store.PutString(GetKey(gridIdentifier), ToString(value));
    }

    private const string TableViewMode = "table";
    private const string RecordsViewMode = "records";

    private static string GetKey(string gridIdentifier)
    {
        // For the grid id orders, the key is ViewMode-orders.
        return "ViewMode-" + gridIdentifier;
    }

    private static GridViewMode Parse(string value)
    {
        // Matching is case-sensitive, and any unrecognised stored value, such as Records, yields
        // Table rather than the configured default.
        return value switch
        {
            TableViewMode => GridViewMode.Table,
            RecordsViewMode => GridViewMode.Records,
            _ => GridViewMode.Table
        };
    }

    private static string ToString(GridViewMode viewMode)
    {
        return viewMode switch
        {
            GridViewMode.Table => TableViewMode,
            GridViewMode.Records => RecordsViewMode,
            _ => TableViewMode
        };
    }
}
