/*
 * Initialize receives the cell selectors, new-row flag, title text, navigation and delete
 * availability, busy state and button colour. Update repeats all of these except the colour and
 * adds a GridDetailMovement telling how the row changed; UpdateBusyness changes only the busy
 * state, and Close ends the page.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail
{
    public interface IGridDetailView
    {
        void Initialize(IEnumerable<IGridCellSelector> cellSelectors, bool isNew, string titleText, bool hasPrevious, bool hasNext, bool isDeletable, bool isBusy, ColorCode buttonColorCode);
        void Update(
            GridDetailMovement movement,
            IEnumerable<IGridCellSelector> cellSelectors,
            bool isNew,
            string titleText,
            bool hasPrevious,
            bool hasNext,
            bool isDeletable,
            bool isBusy);
        void UpdateBusyness(bool busy);
        void Close();
    }
}
