/*
 * Declares a single void callback to run once a view is fully created.
 */
namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    public interface IViewFullyCreatedInvokerListener
    {
        void OnFullyCreatedAsync();
    }
}
