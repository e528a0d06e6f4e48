/*
 * Expression scope that also accepts new named variables.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    public interface IMutableScope : IExpressionScope
    {
        void AddVariable(string name, IValue value);
    }
}
