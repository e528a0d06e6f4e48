/*
 * Ten value kinds for a diagnostic variable, including Unknown and Function.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public enum DiagnosticVariableType
{
    Null,
    Text,
    Boolean,
    Number,
    Binary,
    Date,
    Record,
    Sequence,
    Unknown,
    Function
}
