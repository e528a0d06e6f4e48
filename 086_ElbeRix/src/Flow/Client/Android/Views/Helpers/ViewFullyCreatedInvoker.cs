/*
 * Waits for two separate signals, the view model being set and the view being created, in either
 * order. Once both have arrived, it calls the listener's OnFullyCreatedAsync without awaiting it.
 * The flags are never reset, so every later signal calls it again.
 */
namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    internal class ViewFullyCreatedInvoker
    {
        private bool isViewModelSet;
        private bool isViewCreated;
        private readonly IViewFullyCreatedInvokerListener listener;

        public ViewFullyCreatedInvoker(IViewFullyCreatedInvokerListener listener)
        {
            this.listener = listener;
        }

        public void ViewModelSet()
        {
            isViewModelSet = true;
            InvokeActionIfBoth();
        }

        public void ViewCreated()
        {
            isViewCreated = true;
            InvokeActionIfBoth();
        }

        private void InvokeActionIfBoth()
        {
            if (isViewCreated && isViewModelSet)
            {
                listener.OnFullyCreatedAsync();
            }
        }
    }

}
