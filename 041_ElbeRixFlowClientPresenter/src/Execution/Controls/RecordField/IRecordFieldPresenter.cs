namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField;

public interface IRecordFieldPresenter
{

}
