/*
 * Remembers a view mode for each grid identifier in an in-memory dictionary, falling back to a
 * fixed default for any identifier never stored.
 */
using System.Collections.Generic;

using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid {

    public class DictionaryGridViewModeProvider : IGridViewModeProvider {
        readonly Dictionary<string, GridViewMode> _dict = new Dictionary<string, GridViewMode>();
        public GridViewMode DefaultViewMode { get; }

        public DictionaryGridViewModeProvider(GridViewMode defaultViewMode) {
            DefaultViewMode = defaultViewMode;
        }

        public DictionaryGridViewModeProvider() : this(GridViewMode.Table) { }

        public GridViewMode Get(string gridIdentifier)
            => _dict.GetOrNone(gridIdentifier).Otherwise(DefaultViewMode);

        /// <summary>
        /// Put replaces any earlier value for the same identifier instead of throwing on a
        /// duplicate key.
        /// </summary>
        public void Put(string gridIdentifier, GridViewMode value)
            => _dict[gridIdentifier] = value;
    }
}
