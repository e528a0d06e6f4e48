/*
 * Holds the list of calendar blurbs for a calendar control. Initialize only runs the presenter's
 * OnStarted, and Started and Update each replace Blurbs and announce the change.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    public class CalendarBlurbsViewModel : ControlViewModel, ICalendarBlurbsView
    {
        private readonly ICalendarBlurbsPresenter _presenter;

        /// <summary>
        /// Starts as an empty list so bindings can enumerate it before Started arrives.
        /// </summary>
        public IReadOnlyList<CalendarBlurb> Blurbs { get; private set; } = new List<CalendarBlurb>();

        public CalendarBlurbsViewModel(ICalendarBlurbsPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void Initialize()
        {
            _presenter.OnStarted.Run();
        }

        public void Started(IReadOnlyList<CalendarBlurb> blurbs)
        {
            // The list is stored as the caller passed it, not copied. The whole property is
            // re-announced rather than individual items.
            Blurbs = blurbs;
            RaisePropertyChanged(nameof(Blurbs));
        }

        public void Update(IReadOnlyList<CalendarBlurb> blurbs)
        {
            Blurbs = blurbs;
            RaisePropertyChanged(nameof(Blurbs));
        }
    }
}
