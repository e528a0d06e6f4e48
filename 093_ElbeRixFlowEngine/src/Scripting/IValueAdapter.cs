namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// A literal adapter whose values carry a T: trinkets when a script runs, workflow variables
    /// when it is checked at design time.
    /// </summary>
    public interface IValueAdapter<T> : ILiteralAdapter
    {
    }
}
