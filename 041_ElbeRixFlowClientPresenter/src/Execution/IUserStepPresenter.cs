/*
 * Presenter for a user step, enrolled with an IUserStepView through its workflow-step base.
 * Initialization and layout updates both take a ControlWidth. The other commands route the focused
 * control, scanned values, external-app results and a hardware forward press into the step.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IUserStepPresenter : IWorkflowStepPresenter<IUserStepView>
    {
        IStartableCommand<ControlWidth> OnInitialize { get; }
        IStartableCommand<ControlWidth> OnUpdateLayout { get; }
        IStartableCommand<IControlPresenter> OnFocusedControl { get; }
        IStartableCommand<string> OnScannedValue { get; }
        IStartableCommand<ExternalAppResultModel> OnExternalAppResult { get; }
        IStartableCommand OnHardwareMoveForwardClick { get; }
    }
}
