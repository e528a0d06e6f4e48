/*
 * Assembles one grid as a set of control selectors: a header, a table, a placeholder for an empty
 * grid, and one record selector per row. Create wires every presenter to the same querist and
 * mutator, and shares state between them through local closures: the current selected position, a
 * receiver for selection changes, and per-row receivers made on demand. View-mode switches,
 * searches and table changes report an old and a new control count for this grid index to the
 * update receiver. ControlSelectors then picks what to expose from the row count, the view mode
 * and the presenter modes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Header;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid {

    public class GridGroup : IControlGroup {
        readonly IControlSelector _headerSelector;
        readonly IControlSelector _tableSelector;
        readonly IControlSelector _emptySelector;
        readonly Func<IEnumerable<GridRowId>> _getCurrentRowIds;
        readonly Func<GridRowId, IControlSelector> _createRecordSelector;
        readonly Dictionary<GridRowId, IControlSelector> _recordSelectors;
        readonly IGridViewModeProvider _viewModeProvider;
        readonly string _gridIdentifier;
        readonly ControlPresenterModes _controlPresenterModes;


        #region Construction
        public static GridGroup Create(Guid controlGroupId,
            IControlPresenterFactory presenterFactory,
            IGridQuerist querist,
            IGridMutator mutator,
            IGridViewModeProvider viewModeProvider,
            IControlGroupUpdateReceiver updateReceiver,
            IControlCompletedListener controlCompletedListener,
            IFeedbackService errorFeedbackService,
            IMaybe<ISubscribable> valueChangedSubscribable,
            Action controlValueChangedAction,
            int gridIndex = 0) {
            string gridIdentifier = querist.Identifier().ToString();
            Receiver<IMaybe<GridRowId>> stateChangeReceiver = new Receiver<IMaybe<GridRowId>>();
            Dictionary<GridRowId, Receiver> stateChangeReceivers = new Dictionary<GridRowId, Receiver>();
            // Starts at the first selected row, or none when nothing is selected; the closures
            // below read and replace it, so it is mutable state shared by every presenter built
            // here.
            IMaybe<GridRowId> currentPosition = querist.SelectedRows().FirstOrNone();
            GridGroupScannerHandler gridGroupScannerHandler = new GridGroupScannerHandler(querist, mutator, errorFeedbackService, viewModeProvider, controlCompletedListener);
            ObservableLoadMask gridLoadMask = new ObservableLoadMask();

            // Scans from the header, table and record presenters all go through one handler, which
            // also gets the shared receivers and a setter for currentPosition.
            void HandleScanned(IControlPresenter presenter, string value, Action onPreMatchAction) =>
                gridGroupScannerHandler.HandleScanned(presenter, value, onPreMatchAction, stateChangeReceiver, stateChangeReceivers, position => currentPosition = position);

            // Acts as the selection-changed callback of the table and record mutator adapters. It
            // publishes the old position first, on the shared receiver and on that row's own
            // receiver if one exists, and only then reads the new selection; swapping these steps
            // would notify the newly selected row instead of the one that lost the selection.
            void SelectedRowChanged(GridRowId rowId) {
                stateChangeReceiver.Publish(currentPosition);
                currentPosition.IfSome(pos => stateChangeReceivers.GetOrNone(pos).IfSome(r => r.Publish()));
                currentPosition = Actually.If(querist.SelectedRows().Any()).Then(() => querist.SelectedRows().First());
            }

            async System.Threading.Tasks.Task<IGridDetailPresenter> CreateDetailPresenter(GridRowId rowId, GridDetailEditorKind editorKind) {
                ObservableLoadMask detailLoadMask = new ObservableLoadMask();
                GridDetailBridge detailQuerist = await GridDetailBridge.Create(querist, mutator, rowId, detailLoadMask, controlValueChangedAction);
                return presenterFactory.CreateGridDetailPresenter(detailQuerist, detailQuerist, editorKind, detailLoadMask);
            }

            // The record adapter addresses the row by a Guid converted explicitly from GridRowId;
            // the row's state-change subscribable is fetched only when a selector is actually
            // built.
            IControlSelector CreateRecordSelector(GridRowId rowId, Func<ISubscribable> getStateChangeSubscribable) {
                GridRecordAdapter recordQuerist = new GridRecordAdapter(querist, (Guid)rowId);
                IGridRecordPresenter recordPresenter = presenterFactory.CreateGridRecordPresenter(recordQuerist,
                                                                                            new GridMutatorRecordAdapter(mutator, SelectedRowChanged),
                                                                                            CreateDetailPresenter,
                                                                                            getStateChangeSubscribable(),
                                                                                            controlCompletedListener,
                                                                                            HandleScanned);
                return new GridRecordSelector(recordPresenter);
            }

            // The old count follows the current view mode and the row count before filtering, the
            // new count the rows after it. For example, in Records mode with 5 rows before and 2
            // after, it reports 5 then 2; in Table mode it reports 1 then 1.
            GridViewSearchProvider searchProvider = new GridViewSearchProvider(querist, mutator, previousAmountOfRows =>
                updateReceiver.Update(controlGroupId,
                                      gridIndex,
                                      GetFilterChangeOldCount(querist, viewModeProvider, previousAmountOfRows),
                                      NewCount(querist, viewModeProvider.Get(querist.Identifier().ToString()))));
            // viewMode decides both counts: with Records and 4 rows the update reports 1 old and 4
            // new, with Table it reports 4 old and 1 new, and zero rows counts as 1.
            GridHeaderBridge headerBridge = new GridHeaderBridge(querist.Prompt(), viewModeProvider, searchProvider, gridIdentifier,
                viewMode => updateReceiver.Update(controlGroupId, gridIndex, OldCount(querist, viewMode), NewCount(querist, viewMode)),
                querist.SupportsScanning());
            IControlSelector headerSelector = new GridHeaderSelector(presenterFactory.CreateGridHeaderPresenter(headerBridge, headerBridge, gridLoadMask, HandleScanned));
            // Table changes report 1 old and 1 new control, matching the single table selector.
            IControlSelector tableSelector = new GridTableSelector(presenterFactory.CreateGridTablePresenter(
                new GridQueristTableAdapter(querist), new GridMutatorTableAdapter(mutator, SelectedRowChanged), CreateDetailPresenter,
                stateChangeReceiver, gridLoadMask, () => updateReceiver.Update(controlGroupId, gridIndex, 1, 1),
                controlCompletedListener, HandleScanned, valueChangedSubscribable));
            GridEmptyAdapter emptyAdapter = new GridEmptyAdapter(querist, mutator);
            IControlSelector emptySelector = new GridEmptySelector(presenterFactory.CreateGridEmptyPresenter(emptyAdapter, emptyAdapter, gridLoadMask, CreateDetailPresenter));
            // GetOrAdd makes a row's receiver on first use; SelectedRowChanged later publishes to
            // that same receiver for the row.
            return new GridGroup(headerSelector, tableSelector, emptySelector, () => querist.RowIds(),
                rowId => CreateRecordSelector(rowId, () => stateChangeReceivers.GetOrAdd(rowId, () => new Receiver())),
                viewModeProvider, gridIdentifier, presenterFactory.ControlPresenterMode);
        }

        GridGroup(IControlSelector headerSelector,
                  IControlSelector tableSelector,
                  IControlSelector emptySelector,
                  Func<IEnumerable<GridRowId>> getCurrentRowIds,
                  Func<GridRowId, IControlSelector> createRecordSelector,
                  IGridViewModeProvider viewModeProvider,
                  string gridIdentifier,
                  ControlPresenterModes controlPresenterModes) {
            _headerSelector = headerSelector;
            _tableSelector = tableSelector;
            _emptySelector = emptySelector;
            _getCurrentRowIds = getCurrentRowIds;
            _createRecordSelector = createRecordSelector;
            _recordSelectors = new Dictionary<GridRowId, IControlSelector>();
            _viewModeProvider = viewModeProvider;
            _gridIdentifier = gridIdentifier;
            _controlPresenterModes = controlPresenterModes;
        }

        /// <summary>
        /// Outside Table mode, the previous rows were shown as one record selector each, so their
        /// count is returned, with 0 turned into 1 for the empty selector. In Table mode only the
        /// one table was shown.
        /// </summary>
        private static int GetFilterChangeOldCount(IGridQuerist querist, IGridViewModeProvider viewModeProvider, int previous) {
            if (viewModeProvider.Get(querist.Identifier().ToString()) != GridViewMode.Table) {
                return previous != 0 ? previous : 1;
            }
            return 1;
        }

        /// <summary>
        /// A Table viewMode counts the rows, at least 1, as the old controls; any other mode counts
        /// a single control.
        /// </summary>
        private static int OldCount(IGridQuerist querist, GridViewMode viewMode) {
            if (viewMode == GridViewMode.Table) {
                if (querist.NumberOfRows() != 0) {
                    return querist.NumberOfRows();
                }
                return 1;
            }
            return 1;
        }

        /// <summary>
        /// The mirror of OldCount: a non-Table viewMode counts the rows, at least 1, and Table
        /// counts one.
        /// </summary>
        private static int NewCount(IGridQuerist querist, GridViewMode viewMode) {
            if (viewMode != GridViewMode.Table) {
                if (querist.NumberOfRows() != 0) {
                    return querist.NumberOfRows();
                }
                return 1;
            }
            return 1;
        }
        #endregion

        /// <summary>
        /// The header comes first unless InlineOnlyGridMode is set. A grid with no rows shows the
        /// empty selector, except in inline-only mode, where it falls through: Records mode then
        /// yields nothing and Table mode yields the table.
        /// </summary>
        public IEnumerable<IControlSelector> ControlSelectors() {
            if (!_controlPresenterModes.HasFlag(ControlPresenterModes.InlineOnlyGridMode)) {
                yield return _headerSelector;
            }
            if (!_getCurrentRowIds().Any() && !_controlPresenterModes.HasFlag(ControlPresenterModes.InlineOnlyGridMode)) {
                yield return _emptySelector;
            } else if (_viewModeProvider.Get(_gridIdentifier) == GridViewMode.Records) {
                // Record selectors are built the first time a row id appears and reused after
                // that, so each row keeps one presenter across calls.
                IEnumerable<IControlSelector> records = _getCurrentRowIds().Select(id => _recordSelectors.GetOrAdd(id, () => _createRecordSelector(id)));
                foreach (IControlSelector selector in records) {
                    yield return selector;
                }

            } else {
                yield return _tableSelector;
            }
        }

        /// <summary>
        /// Returns true in every case, while the image selection group, whose list is fixed,
        /// returns false.
        /// </summary>
        public bool WantsRefresh() => true;
    }
}
