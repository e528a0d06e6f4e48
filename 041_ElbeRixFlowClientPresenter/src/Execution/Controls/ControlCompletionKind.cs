/*
 * How a control finished: either committed or by a selection.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls;

public enum ControlCompletionKind
{
    Committed,
    Selection
}
