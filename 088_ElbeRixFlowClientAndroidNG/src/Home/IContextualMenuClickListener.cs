/*
 * Callback that receives the Workflow whose contextual menu was clicked.
 */
using ElbeRix.Flow.Client.Presenter.Home;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Home
{
    public interface IContextualMenuClickListener
    {
        void OnContextualMenuClicked(Workflow workflow);
    }
}
