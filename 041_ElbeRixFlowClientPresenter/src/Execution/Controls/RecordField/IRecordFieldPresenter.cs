namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField;

/// <summary>
/// A read-only field that shows a record value and refreshes when it changes.
/// </summary>
public interface IRecordFieldPresenter : IControlPresenter<IRecordFieldView>
{
}
