/*
 * Presenter contract for a grid record bound to IGridRecordView; select and deselect are startable
 * commands, while open is an IUICommand.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record
{
    public interface IGridRecordPresenter : IControlPresenter<IGridRecordView>
    {
        Shared.IStartableCommand OnSelectRow { get; }
        Shared.IStartableCommand OnDeselectRow { get; }
        Shared.IUICommand OnOpenRow { get; }
    }
}
