/*
 * Displays one calendar row. Initialize stores an optional color and runs the presenter's
 * OnStarted, and Started fills the large and small texts and announces both.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    public class CalendarRowViewModel : ControlViewModel, ICalendarRowView
    {
        private readonly ICalendarRowPresenter _presenter;

        /// <summary>
        /// Both texts default to empty strings, so they are never null before Started.
        /// </summary>
        public string SmallText { get; private set; } = string.Empty;

        public string LargeText { get; private set; } = string.Empty;

        public IMaybe<ColorCode> Color { get; private set; }

        public CalendarRowViewModel(ICalendarRowPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void Initialize(IMaybe<ColorCode> color)
        {
            // Color raises no change notification and is assigned only here, before OnStarted
            // runs.
            Color = color;
            _presenter.OnStarted.Run();
        }

        public void Started(string large, string small)
        {
            // Started takes the large text first, the opposite of the order in which the
            // properties are assigned.
            SmallText = small;
            LargeText = large;
            RaisePropertyChanged(nameof(SmallText));
            RaisePropertyChanged(nameof(LargeText));
        }
    }
}
