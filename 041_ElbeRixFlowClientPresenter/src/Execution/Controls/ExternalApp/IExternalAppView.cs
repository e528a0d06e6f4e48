/*
 * Initialize receives prompt, texts, icon and whether running is allowed; UpdateControl later
 * refreshes only the two texts and the run flag.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp
{
    public interface IExternalAppView
    {
        void Initialize(string prompt, string largeText, string smallText, string icon, bool canRun);
        void UpdateControl(string largeText, string smallText, bool canRun);
    }
}
