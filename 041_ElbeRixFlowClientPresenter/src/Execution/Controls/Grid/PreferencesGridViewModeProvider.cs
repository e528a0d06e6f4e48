/*
 * Keeps each grid's view mode in a preferences store as text, under a key built from the grid
 * identifier. Reading it back falls back to a default given at construction.
 */
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    public class PreferencesGridViewModeProvider : IGridViewModeProvider
    {
        private readonly IPreferencesStore _store;
        private readonly GridViewMode _defaultViewMode;
        private const string TableViewMode = "table";
        private const string RecordsViewMode = "records";

        /// <summary>
        /// Creates a view mode provider based on preferences..
        /// </summary>
        /// <param name="store">Store to store the values in.</param>
        /// <param name="defaultViewMode">Default view mode when no preference was found.</param>
        public PreferencesGridViewModeProvider(IPreferencesStore store, GridViewMode defaultViewMode)
        {
            _store = store;
            _defaultViewMode = defaultViewMode;
        }
        
        public GridViewMode Get(string gridIdentifier)
        {
            // When no entry is stored, the constructor's default is used. A stored but
            // unrecognised string gives Table instead, because Parse handles that case and the
            // default is not reached.
            return _store.GetString(GetKey(gridIdentifier)).Select(Parse).Otherwise(_defaultViewMode);
        }

        public void Put(string gridIdentifier, GridViewMode value)
        {
            _store.PutString(GetKey(gridIdentifier), ToString(value));
        }

        private static string GetKey(string gridIdentifier)
        {
            // For example, the identifier "abc" gives the key "ViewMode-abc". Grids that share an
            // identifier therefore share one stored mode.
            return $"ViewMode-{gridIdentifier}";
        }

        private static GridViewMode Parse(string value)
        {
            switch (value)
            {
                case RecordsViewMode:
                    return GridViewMode.Records;
                case TableViewMode:
                    return GridViewMode.Table;
                default:
                    // The switch compares text exactly, so any other text, including a different
                    // letter case, maps to Table.
                    return GridViewMode.Table;
            }
        }

        private static string ToString(GridViewMode viewMode)
        {
            switch (viewMode)
            {
                case GridViewMode.Table:
                    return TableViewMode;
                case GridViewMode.Records:
                    return RecordsViewMode;
                default:
                    // Any other enum value is written as the table text, so it reads back as
                    // Table.
                    return TableViewMode;
            }
        }
    }
}
