/*
 * Backs a GPS location control and keeps its data in step with the presenter. The constructor
 * enrols the view with the presenter and starts its initialize step. Initialize stores the prompt,
 * text, location and busy flag, then starts the presenter's started step inside a load mask.
 * Started at once requests a GPS update through the presenter. Later results arrive through
 * UpdateLocation and UpdateBusyness, which raise change notifications. The refresh command's
 * enabled state is kept opposite to Busy, so a refresh can be requested only while the control is
 * not busy.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System.Windows.Input;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;
    using ElbeRix.Flow.Client.Presenter.Shared;
    using ElbeRix.Flow.Client.Presenter.Shared.Gps;
    using ElbeRix.Framework.Util;

    public class GpsViewModel
        : ControlViewModel
        , IGpsView
    {
        private readonly IGpsPresenter _presenter;
        private readonly Cmd _refreshCommand;

        public GpsViewModel(IGpsPresenter presenter, System.Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            // Runs the same presenter update request that Started triggers. The false passed here
            // is overwritten once Initialize assigns Enabled from busy.
            _refreshCommand = new Cmd(() => presenter.OnRequestGpsUpdate.Run(), false);

            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public string Prompt { get; private set; }

        public string Text { get; private set; }

        public IMaybe<GpsLocation> Location { get; private set; }

        public bool Busy { get; private set; }

        public System.Windows.Input.ICommand UpdateLocationCommand
        {
            get { return _refreshCommand; }
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void Initialize(string prompt, string text, IMaybe<GpsLocation> location, bool busy)
        {
            Prompt = prompt;
            Text = text;
            Location = location;
            Busy = busy;

            // Keeps the command the negation of Busy: busy true disables refresh and busy false
            // enables it. UpdateBusyness repeats this rule.
            _refreshCommand.Enabled = !busy;

            _presenter.OnStarted.InLoadMask(this).Start();
        }

        public System.Threading.Tasks.Task Started(IGpsService service)
        {
            // Returns an already completed task, so awaiting Started finishes as soon as the
            // update request has been handed to the presenter.
            _presenter.OnRequestGpsUpdate.Run();
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public void UpdateLocation(IMaybe<GpsLocation> location, string text)
        {
            Location = location;
            Text = text;

            // Initialize sets its values silently, so only this update path notifies the binding,
            // naming each property that changed.
            RaisePropertyChanged("Location");
            RaisePropertyChanged("Text");
        }

        public void UpdateBusyness(bool busy)
        {
            Busy = busy;
            // Enabled is changed together with Busy so the command and the flag never disagree.
            _refreshCommand.Enabled = !busy;
            RaisePropertyChanged("Busy");
        }
    }
}
