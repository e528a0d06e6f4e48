/*
 * Workflow-step presenter for a Bluetooth status bar, with commands to initialize it and to start
 * a device change.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;

namespace ElbeRix.Flow.Client.Presenter.Execution.BLE.Status
{
    public interface IBleStatusBarPresenter : IWorkflowStepPresenter<IBleStatusBarView>
    {
        IStartableCommand OnChangeDevice { get; }
        IStartableCommand OnInitialize { get; }
    }
}
