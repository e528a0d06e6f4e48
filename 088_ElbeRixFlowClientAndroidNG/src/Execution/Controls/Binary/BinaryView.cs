/*
 * Shows a two-option choice as two Material radio buttons and reports it to a binary presenter.
 * Inject stores the presenter and starts its OnInitialize command, and Initialize fills in the
 * texts, checked states and listeners. Each change is reduced to one flag, true when option one is
 * chosen.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Google.Android.Material.RadioButton;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Binary
{
    [Register(nameof(ElbeRix) + "." + nameof(Flow) + "." + nameof(Client) + "." + nameof(NG) + "." + nameof(Execution) + "." + nameof(Controls) + "." + nameof(Binary) + "." + nameof(BinaryView))]
    internal class BinaryView : ControlBase, IBinaryView
    {
        public BinaryView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Stays null until Inject runs.
        /// </summary>
        protected override IControlPresenter ControlPresenter => Presenter;

        private IBinaryPresenter Presenter { get; set; }

        public void Initialize(string optionOne, bool optionOneSelected, string optionTwo, bool optionTwoSelected)
        {
            SetInnerPadding(11);

            RadioButtonOne.Text = optionOne;
            // Checked is set before the listener is attached, so applying the initial state starts
            // no command on the first call.
            RadioButtonOne.Checked = optionOneSelected;
            RadioButtonOne.SetOnCheckedChangeListener(new ActionCheckedChangedListener(RadioButtonOne_CheckedChange));

            RadioButtonTwo.Text = optionTwo;
            RadioButtonTwo.Checked = optionTwoSelected;
            RadioButtonTwo.SetOnCheckedChangeListener(new ActionCheckedChangedListener(RadioButtonTwo_CheckedChange));
        }
        private void RadioButtonOne_CheckedChange(bool @checked) => Presenter.OnChangeSelectedState.Start(@checked);
        /// <summary>
        /// Inverted because checking option two means option one is not chosen. For example,
        /// checking it sends false.
        /// </summary>
        private void RadioButtonTwo_CheckedChange(bool @checked) => Presenter.OnChangeSelectedState.Start(!@checked);

        /// <summary>
        /// Must run before any checked change, since both handlers dereference Presenter.
        /// </summary>
        public void Inject(IBinaryPresenter presenter)
        {
            Presenter = presenter;
            Presenter.OnInitialize.Start();
        }

        MaterialRadioButton RadioButtonOne => GetView<MaterialRadioButton>(Resource.Id.binaryBoxInputOne);
        MaterialRadioButton RadioButtonTwo => GetView<MaterialRadioButton>(Resource.Id.binaryBoxInputTwo);
    }
}
