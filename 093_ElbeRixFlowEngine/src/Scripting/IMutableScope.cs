/*
 * Expression scope to which named variables can be added as IValue.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    public interface IMutableScope : IExpressionScope
    {
        void AddVariable(string name, IValue value);
    }
}
