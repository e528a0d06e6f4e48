/*
 * Android view showing one Material button that passes its events to an injected calendar-adder
 * presenter. Inject must come first: it stores the presenter, wires the button's click to the
 * presenter's OnClicked command and starts OnInitialize. Initialize then sets the button label and
 * runs OnStarted.
 */
using Android.Content;
using Android.Util;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Calendar.Adder
{
    using View = global::Android.Views.View;

    class CalendarAdderView : ControlBase, ICalendarAdderView
    {
        ICalendarAdderPresenter _presenter;

        public CalendarAdderView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        { }

        /// <summary>
        /// Returns null until Inject has stored the presenter.
        /// </summary>
        protected override IControlPresenter ControlPresenter => _presenter;

        public void Inject(ICalendarAdderPresenter presenter)
        {
            _presenter = presenter;
            AddButton.SetOnClickListener(new ElbeRix.Flow.Client.Android.NG.Shared.Listeners.ActionClickListener(() => _presenter.OnClicked.Start()));
            _presenter.OnInitialize.Start();
        }

        public void Initialize(string text)
        {
            AddButton.Text = text;
            _presenter.OnStarted.Run();
        }
        public void Started(bool enabled) => AddButton.Enabled = enabled;

        public void UpdateEnabledness(bool enabled) => AddButton.Enabled = enabled;

        /// <summary>
        /// GetView is called on every access; the button is not kept in a field.
        /// </summary>
        MaterialButton AddButton => GetView<MaterialButton>(Resource.Id.calendarAddButton);
    }
}
