namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    /// <summary>Told when a row is tapped (a confirmed single tap).</summary>
    public interface ISimpleListener
    {
        void OnTapConfirmedCallback();
    }
}
