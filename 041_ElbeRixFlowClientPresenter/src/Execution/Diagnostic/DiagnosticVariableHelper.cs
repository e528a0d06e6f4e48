/*
 * Flattens trees of diagnostic variables into pre-order sequences, both for search results and for
 * showing expanded nodes. Each walk is a lazy iterator that yields a parent before its
 * descendants.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public static class DiagnosticVariableHelper
{
    public static HashSet<DiagnosticVariable> SearchForVariables(IEnumerable<DiagnosticVariable> variables, string text)
    {
        return GetBenchVariables(variables, text).ToHashSet();
    }

    /// <summary>
    /// A root is yielded when it or any descendant matches, because a complex variable's name and
    /// value checks recurse. If the root's own name contains the text, every descendant follows;
    /// otherwise only matching descendants do. Example: root Data with children X=abc and Y=def;
    /// text ab yields Data, X, while text dat yields Data, X, Y.
    /// </summary>
    public static IEnumerable<DiagnosticVariable> GetBenchVariables(IEnumerable<DiagnosticVariable> rootVariables, string text)
    {
        foreach (DiagnosticVariable variable in rootVariables)
        {
            if (variable.ContainsNameOrValue(text))
                yield return variable;
            if (variable is ComplexVariable complexVariable)
            {
                if (complexVariable.Name.Contains(text, StringComparison.InvariantCultureIgnoreCase))
                {
                    foreach (var child in GetBenchVariables(complexVariable.Children))
                        yield return child;
                }
                else
                {
                    foreach (var child in GetBenchVariables(complexVariable.Children).Where(x => x.ContainsNameOrValue(text)))
                        yield return child;
                }
            }
        }
    }

    public static IEnumerable<DiagnosticVariable> GetBenchVariables(IEnumerable<DiagnosticVariable> rootVariables)
    {
        foreach (DiagnosticVariable variable in rootVariables)
        {
            yield return variable;
            if (variable is ComplexVariable complexVariable)
            {
                foreach (var child in GetBenchVariables(complexVariable.Children))
                    yield return child;
            }
        }
    }

    public static IEnumerable<DiagnosticVariable> GetVariables(IEnumerable<DiagnosticVariable> rootVariables, HashSet<VariablePath> expanded)
    {
        foreach (DiagnosticVariable variable in rootVariables)
        {
            yield return variable;
            // Children are walked only for complex variables whose path is in the expanded set,
            // and that path is rebuilt from the parent chain on each check.
            if (variable is ComplexVariable complexVariable && expanded.Contains(complexVariable.VariablePath))
            {
                foreach (var child in GetVariables(complexVariable.Children, expanded))
                    yield return child;
            }
        }
    }
}
