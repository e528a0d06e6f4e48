/*
 * Localized texts for confirming a step back during diagnostics, with yes and no answers and
 * singular and plural messages about steps already completed.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticStateStrings : IStrings
{
    public string GoBackQuestionText { get; }

    public string YesText { get; }

    public string NoText { get; }

    public string SingleStepHasAlreadyBeenCompletedText { get; }

    public string MultipleStepHasAlreadyBeenCompletedText { get; }
}
