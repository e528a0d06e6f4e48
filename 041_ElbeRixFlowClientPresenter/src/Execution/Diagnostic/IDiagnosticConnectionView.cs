/*
 * Declares where a diagnostic connection can navigate once a session resolves: an execution, an
 * inbox, a nav app execution or a script view, plus a busy indicator toggle.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;


public interface IDiagnosticConnectionView
{
    public void TransitionToExecutionView(ExecutionId executionId);

    public void TransitionToInboxView(InboxTransition inboxTransition);

    public void TransitionToNavAppExecutionView(AppVersionReference appVersionReference, ApplicationPackageId applicationPackageId);

    void UpdateBusyness(bool isBusy);

    void TransitionToScriptView(DiagnosticStartInfo startInfo);
}
