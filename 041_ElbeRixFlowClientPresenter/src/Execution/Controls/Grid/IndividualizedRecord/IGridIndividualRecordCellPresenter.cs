/*
 * Presenter contract for a record cell bound to IGridIndividualRecordView, exposing one
 * parameterless open command and two selection commands that each take a bool.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.IndividualizedRecord
{
   
    public interface IGridIndividualRecordCellPresenter : IControlPresenter<IGridIndividualRecordView>
    {
        Shared.IStartableCommand OnOpenRow { get; }
        Shared.IStartableCommand<bool> OnChangeSelectedState { get; }
        Shared.IStartableCommand<bool> OnUpdateSelectedness { get; }
    }
}
