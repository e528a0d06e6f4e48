/*
 * Ten step kinds that classify a breakpoint, from machine step to split.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution;

public enum BreakPointType
{
    MachineStep,
    UserStep,
    DecisionStep,
    Assertion,
    Assignment,
    Checkpoint,
    Event,
    Script,
    Table,
    Split
}
