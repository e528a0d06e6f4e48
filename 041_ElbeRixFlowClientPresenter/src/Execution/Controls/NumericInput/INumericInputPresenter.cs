/*
 * Presenter contract for numeric input that also implements the external input and move-previous
 * contracts; values arrive from the view as strings.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput
{
    public interface INumericInputPresenter : IControlPresenter<INumericInputView>, IExternalInputControlPresenter, IControlPresenterWithMovePrevious
    {
        Shared.IStartableCommand<string> OnChangeValue { get; }
        Shared.IStartableCommand OnCompleted { get; }
    }

}
