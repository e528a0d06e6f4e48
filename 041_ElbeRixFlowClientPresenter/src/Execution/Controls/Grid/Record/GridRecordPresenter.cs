/*
 * Presents a single grid row as a record of titled fields, reading everything through the querist
 * and changing selection only through the mutator. Selecting may also report the control as
 * completed. Opening builds a detail presenter for an existing row before handing it to the open
 * action. Selection changes announced through the subscribable are posted to the view, and scanned
 * values go to the caller's scan handler.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;

public class GridRecordPresenter : ControlPresenter<IGridRecordView>, IGridRecordPresenter {
    readonly IGridRecordQuerist _querist;
    readonly IGridRecordMutator _mutator;
    readonly Action<GridInstanceId, GridRowId, IGridDetailPresenter> _openRowAction;
    readonly Func<GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> _createDetailPresenter;
    readonly IControlCompletedListener _controlCompletedListener;
    readonly Action<IControlPresenter, string, Action> _handleScanned;

    public GridRecordPresenter(IGridRecordQuerist querist,
                               IGridRecordMutator mutator,
                               Action<GridInstanceId, GridRowId,
                                      IGridDetailPresenter> openRowAction,
                               Func<GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> createDetailPresenter,
                               ISubscribable updateSelectednessSubscribable,
                               IControlCompletedListener controlCompletedListener,
                               Action<IControlPresenter, string, Action> handleScanned) {
        _querist = querist;
        _mutator = mutator;
        _openRowAction = openRowAction;
        _createDetailPresenter = createDetailPresenter;
        _controlCompletedListener = controlCompletedListener;
        _handleScanned = handleScanned;
        OnSelectRow = new ActionStartableCommand(SelectRow);
        OnDeselectRow = new ActionStartableCommand(DeselectRow);
        OnOpenRow = new UICommand(OpenRow);

        updateSelectednessSubscribable.Subscribe(UpdateRowSelectness);
    }

    public IStartableCommand OnSelectRow { get; }
    public IStartableCommand OnDeselectRow { get; }
    public IUICommand OnOpenRow { get; }

    public override void Initialize(IGridRecordView view) {
        // One tuple is built per field index from 0 to NumberOfFields() - 1, so three fields give
        // indices 0, 1 and 2, each with its title, value and color; with zero fields the view gets
        // an empty list.
        view.Initialize(RowColor(),
                        Enumerable.Range(0, _querist.NumberOfFields())
                                  .Select(i => (title: _querist.TitleOfField(i),
                                                value: _querist.ValueOfField(i),
                                                color: ColorOfCell(i)))
                                  .ToList(),
                        _querist.IsSelectable(),
                        _querist.IsSelected(),
                        _querist.IsEditable());
    }

    void SelectRow() {
        // The mutator is called only when the row is not already selected, but the accept check
        // below runs in both cases, so selecting an already selected row can still complete the
        // control.
        if (!_querist.IsSelected()) {
            _mutator.SetSelected(_querist.Row(), true);
        }

        if (_querist.AcceptOnSelect()) {
            _controlCompletedListener.ControlCompleted(this);
        }
    }

    void DeselectRow() {
        if (_querist.IsSelected()) {
            _mutator.SetSelected(_querist.Row(), false);
        }
    }

    async Task OpenRow() {
        // Non-editable rows open nothing, and no detail presenter is created for them.
        if (!_querist.IsEditable()) {
            return;
        }

        _openRowAction(_querist.InstanceId(),
                              _querist.Row(),
                              await _createDetailPresenter(_querist.Row(), GridDetailEditorKind.ExistingRow));
    }

    void UpdateRowSelectness() {
        // The selectable check runs inside the posted callback, so it reflects the querist's state
        // when the view processes the post, not when the notification arrived.
        View.Post(v => {
            if (_querist.IsSelectable()) {
                v.UpdateSelectedness(_querist.IsSelected());
            }
        });
    }

    IMaybe<ColorCode> RowColor() {
        return _querist.RowColor();
    }

    IMaybe<ColorCode> ColorOfCell(int column) {
        return _querist.ColorOfField(column);
    }

    public override bool WantsScanningFocus => _querist.SupportsScanning();

    protected override void ReceiveScannedValue(string value) {
        // A no-op is passed as the handler's completion callback, so nothing further happens here
        // once a scan is handled.
        _handleScanned(this, value, () => {});
    }
}
