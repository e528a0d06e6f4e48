/*
 * Sorts sibling variables by the display text that the panel strings give each type, so the
 * resulting order follows those strings rather than the order of the enum values.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public class DiagnosticVariableTypeComparer : DiagnosticVariableComparer
{
    /// <summary>
    /// Source of the type texts; every comparison reads its current values.
    /// </summary>
    private readonly IDiagnosticPanelStrings _diagnosticPanelStrings;

    public DiagnosticVariableTypeComparer(IDiagnosticPanelStrings diagnosticPanelStrings)
    {
        _diagnosticPanelStrings = diagnosticPanelStrings;
    }
    protected override int CompareVariablesOnSameLevel(DiagnosticVariable a, DiagnosticVariable b)
    {
        return string.Compare(GetTextForType(a.Type), GetTextForType(b.Type), StringComparison.InvariantCulture);
    }

    private string GetTextForType(DiagnosticVariableType type)
    {
        // Types with no mapping here, such as Unknown, show as a dash and sort by that text among
        // the others.
        return type switch
        {
            DiagnosticVariableType.Text => _diagnosticPanelStrings.Text,
            DiagnosticVariableType.Binary => _diagnosticPanelStrings.Binary,
            DiagnosticVariableType.Boolean => _diagnosticPanelStrings.Boolean,
            DiagnosticVariableType.Sequence => _diagnosticPanelStrings.Sequence,
            DiagnosticVariableType.Date => _diagnosticPanelStrings.Date,
            DiagnosticVariableType.Record => _diagnosticPanelStrings.Record,
            DiagnosticVariableType.Number => _diagnosticPanelStrings.Number,
            _ => "-"
        };
    }
}
