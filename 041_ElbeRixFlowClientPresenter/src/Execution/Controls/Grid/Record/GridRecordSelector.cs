/*
 * Lets a control mapper choose its record-grid case by calling GridRecord with the wrapped
 * presenter.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;

public class GridRecordSelector : IControlSelector {
    readonly IGridRecordPresenter _presenter;

    public GridRecordSelector(IGridRecordPresenter presenter) {
        _presenter = presenter;
    }

    public T Select<T>(IControlMapper<T> mapper) =>
        mapper.GridRecord(_presenter);
}
