namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    /// <summary>Marks a view that shows one control of a user step.</summary>
    public interface IExecutionControl
    {
    }
}
