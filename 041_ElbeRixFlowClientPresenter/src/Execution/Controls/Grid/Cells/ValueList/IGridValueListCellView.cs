/*
 * Initialize takes title, items and selected index; Update replaces items and index together, so
 * an index always arrives with the list it refers to.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.ValueList
{
    public interface IGridValueListCellView
    {
        void Initialize(string title, IReadOnlyList<string> items, int selectedIndex);
        void Update(IReadOnlyList<string> items, int selectedIndex);
    }
}
