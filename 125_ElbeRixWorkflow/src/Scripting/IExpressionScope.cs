namespace ElbeRix.Workflow.Scripting
{
    /// <summary>
    /// Resolves the symbols of an expression to values.
    /// </summary>
    public interface IExpressionScope
    {
        IValue ResolveVariable(string symbol);

        bool HasVariable(string symbol);
    }
}
