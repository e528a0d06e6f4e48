/*
 * Shows a calendar-adder control. Initialize stores the text and runs the presenter's OnStarted.
 * Started and UpdateEnabledness both set Enabled and raise its change notification.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    public class CalendarAdderViewModel : ControlViewModel, ICalendarAdderView
    {
        private readonly ICalendarAdderPresenter _presenter;

        public CalendarAdderViewModel(ICalendarAdderPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        /// <summary>
        /// Enabled stays false until Started or UpdateEnabledness is called.
        /// </summary>
        public bool Enabled { get; private set; }
        public string Text { get; private set; }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void Initialize(string text)
        {
            // Text raises no change notification, so a view sees it only if it reads after this
            // call.
            Text = text;
            _presenter.OnStarted.Run();
        }

        public void Started(bool enabled)
        {
            Enabled = enabled;
            RaisePropertyChanged(nameof(Enabled));
        }

        public void UpdateEnabledness(bool enabled)
        {
            Enabled = enabled;
            RaisePropertyChanged(nameof(Enabled));
        }
    }
}
