/*
 * Localized labels for the diagnostic panel: expand and collapse, the variables table and search,
 * empty results, clipboard feedback, stepping controls, and one label per value type such as Text,
 * Binary, Boolean, Sequence, Date, Record and Number.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticPanelStrings : IStrings
{
    public string ShowMore { get; }
    public string ShowLess { get; }
    public string Variables { get; }
    public string Name { get; }
    public string Value { get; }
    public string Type { get; }
    public string Search { get; }
    public string NoVariablesFoundInApplication { get; }
    public string NoVariablesFoundSearchCriteria { get; }
    public string SuccessfullyCopiedToClipboard { get; }
    public string Continue { get; }
    public string GoToNextStep { get; }
    public string Text { get; }
    public string Binary { get; }
    public string Boolean { get; }
    public string Sequence { get; }
    public string Date { get; }
    public string Record { get; }
    public string Number { get; }
    public string EndStepText { get; }
}
