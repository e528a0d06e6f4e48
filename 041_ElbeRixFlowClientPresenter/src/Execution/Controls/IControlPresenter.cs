/*
 * Base contract for every control presenter: commands to initialize, to take a scanned string and
 * to take an external-app result. The two flags state whether the control wants scanner focus and
 * whether it wants external results.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Shared;
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IControlPresenter
    {
        IStartableCommand OnInitialize { get; }
        IStartableCommand<string> OnReceiveScannedValue { get; }
        IStartableCommand<ExternalAppResultModel> OnExternalAppResult { get; }
        Boolean WantsScanningFocus { get; }
        Boolean WantsExternalResult { get; }
    }
}
