/*
 * Builds the user step presenter for one grid row. The selectors are copied into a list and
 * wrapped in a single GridRowToUserStepBridge, which is passed as both querist and mutator. The
 * presenter gets callbacks that return completed tasks, ControlPresenterModes.None, the given UI
 * thread runner and feedback service, and a NullScannerListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.Adapter {
    public static class GridRowToUserStepConverter {
        public static IUserStepPresenter Create(IEnumerable<IGridCellSelector> selectors, IControlPresenterFactory controlPresenterFactory, IUserStepStrings userStepStrings, IGridStrings gridStrings, ColorCode buttonColorCode, IFeedbackService errorFeedbackService, GridDetailOption detailOption, Action onDelete, Action onCreate, IUIThreadRunner uiThreadRunner) {
            // ToList takes a fixed snapshot of the selectors, so the bridge never enumerates the
            // caller's sequence again.
            var b = new GridRowToUserStepBridge(selectors.ToList(), controlPresenterFactory, buttonColorCode, detailOption, onDelete, onCreate, gridStrings);
            return new UserStepPresenter(b, b, userStepStrings, step => Task.CompletedTask, () => Task.CompletedTask, false, errorFeedbackService, ControlPresenterModes.None, uiThreadRunner, new NullScannerListener());
        }
    }
}
