/*
 * View model for an external app control that holds a prompt, a large and a small text, an icon
 * and a run flag, all supplied by the presenter. The constructor enrols with the presenter but,
 * unlike the other view models here, does not start OnInitialize.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using Execution.Controls;
    using Execution.Controls.ExternalApp;

    public class ExternalAppViewModel : ControlViewModel, IExternalAppView
    {
        public string Prompt { get; private set; }

        public string LargeText { get; private set; }

        public string SmallText { get; private set; }

        public string Icon { get; private set; }

        public bool CanRun { get; private set; }

        public ExternalAppViewModel(
            IExternalAppPresenter presenter,
            Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            presenter.Enrol(this);
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor) => visitor.Visit(this);

        public void Initialize(
            string prompt,
            string largeText,
            string smallText,
            string icon,
            bool canRun)
        {
            // Unlike Started and UpdateControl, Initialize sets its five values without raising
            // any change notice.
            Prompt = prompt;
            LargeText = largeText;
            SmallText = smallText;
            Icon = icon;
            CanRun = canRun;
        }

        public void Started(string large, string small)
        {
            SmallText = small;
            LargeText = large;
            // The notices name only the texts, since CanRun does not change here.
            RaisePropertyChanged(nameof(SmallText));
            RaisePropertyChanged(nameof(LargeText));
        }

        public void UpdateControl(string largeText, string smallText, bool canRun)
        {
            // All three values change before any notice is raised, so a handler reading one
            // property already sees the new values of the other two.
            LargeText = largeText;
            SmallText = smallText;
            CanRun = canRun;
            RaisePropertyChanged(nameof(LargeText));
            RaisePropertyChanged(nameof(SmallText));
            RaisePropertyChanged(nameof(CanRun));
        }
    }
}
