/*
 * Shows one step button that a presenter drives, using two Material buttons from the layout.
 * Inject stores the presenter before starting its initialize action. Initialize shows either the
 * filled default button or the outlined one, hides the other, and records the choice in
 * _isDefault. Enabled-state updates reuse that choice, and clicks on either button are forwarded
 * to the presenter's click action.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Branding;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.UserStepButton
{
	internal class UserStepButtonView : ControlBase, IUserStepButtonView
	{
		/// <summary>
		/// Set by Initialize and read by UpdateEnabledness to pick the visible button, so before
		/// Initialize runs, updates go to the outlined button.
		/// </summary>
		private bool _isDefault;
		private IUserStepButtonPresenter _presenter;
		
		
		public UserStepButtonView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		protected override IControlPresenter ControlPresenter => _presenter;

		public void Inject(IUserStepButtonPresenter presenter)
		{
			_presenter = presenter;
			// _presenter is assigned first because ControlPresenter and StepButtonClicked both
			// read it.
			_presenter.OnInitialize.Start();
		}
		
		public void Initialize(string text, bool enabled, bool isDefault, ColorCode buttonColorCode)
		{
			_isDefault = isDefault;
			if (isDefault)
				InitDefaultButton(text, enabled, buttonColorCode);
			else
				InitNonDefaultButton(text, enabled, buttonColorCode);
		}

		private void InitNonDefaultButton(string text, bool enabled, ColorCode buttonColorCode)
		{
			StepButton.Text = text;
			StepButton.Enabled = enabled;
			StepButton.SetOnClickListener(new ActionClickListener(StepButtonClicked));
			StepButton.Visibility = global::Android.Views.ViewStates.Visible;
			StepButton.ColorOutlineButton(buttonColorCode.ToAndroidColor());
			
			DefaultStepButton.Visibility = global::Android.Views.ViewStates.Gone;
		}
		
		private void InitDefaultButton(string text, bool enabled, ColorCode buttonColorCode)
		{
			DefaultStepButton.Text = text;
			DefaultStepButton.Enabled = enabled;
			DefaultStepButton.SetOnClickListener(new ActionClickListener(StepButtonClicked));
			DefaultStepButton.Visibility = global::Android.Views.ViewStates.Visible;
			DefaultStepButton.ColorButton(buttonColorCode.ToAndroidColor());
			
			StepButton.Visibility = global::Android.Views.ViewStates.Gone;
		}

		private void StepButtonClicked() => _presenter.OnClicked.Run();
		
		public void UpdateEnabledness(bool enabled)
		{
			// Only the visible button changes; the hidden one keeps the enabled state Initialize
			// gave it.
			var stepButton = _isDefault ? DefaultStepButton : StepButton;
			stepButton.Enabled = enabled;
		}

		/// <summary>
		/// Each property looks its button up by layout id every time it is read.
		/// </summary>
		private MaterialButton DefaultStepButton => this.MaterialButton(Resource.Id.defaultExitStepButton);
		private MaterialButton StepButton => this.MaterialButton(Resource.Id.exitStepButton);
	}
}
