using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
	/// <summary>
	/// NumericInput view-model
	/// </summary>
	public class NumericViewModel : ControlViewModel, INumericInputView, IControlState
	{
		#region Fields

		/// <summary>
		/// Numeric input presenter
		/// </summary>
		private readonly INumericInputPresenter _presenter;

		/// <summary>
		/// Form value
		/// </summary>
		private string _value = string.Empty;

		/// <summary>
		/// Complete command
		/// </summary>
		private readonly Cmd _completeCmd;

		#endregion Fields

		/// <summary>
		/// Validation error text
		/// </summary>
		public string ErrorText { get; private set; } = string.Empty;

		#region Constructor

		/// <summary>
		/// Constructs a new instance of <see cref="NumericViewModel"/>
		/// </summary>
		public NumericViewModel(INumericInputPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
		{
			// Save presenter...
			_presenter = presenter;

			// Initialize commands...
			_completeCmd = new Cmd(() => _presenter.OnCompleted.Start(), true);

			// Enroll and start...
			_presenter.Enrol(this);
			// The presenter is enrolled before start-up so that Initialize can reach this
			// instance.
			_presenter.OnInitialize.Start();
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Prompt
		/// </summary>
		public string Prompt { get; private set; }

		/// <summary>
		/// Current value
		/// </summary>
		public string Value
		{
			// The local copy is served directly; any validation result comes in separately through
			// UpdateInputState.
			get => _value;
			// There is no equality check, so every assignment is forwarded to the presenter,
			// including ones made from presenter calls.
			set
			{
				// Set...
				_value = value;

				// Notify presenter of field change...
				_presenter.OnChangeValue.Start(value);
			}
		}

		/// <summary>
		/// Should use the camera scanner when activating field?
		/// </summary>
		public bool CanUseCameraScanner { get; private set; }

		/// <summary>
		/// Should use the NFC reader when activating field?
		/// </summary>
		public bool CanUseNfcReader { get; private set; }

		/// <summary>
		/// Input should take focus?
		/// </summary>
		public bool ShouldTakeFocus { get; private set; }

		/// <summary>
		/// Should use the keybnoard comp?
		/// </summary>
		public bool KeyboardComp { get; private set; }

		/// <summary>
		/// Reflects if there is an input validation error
		/// </summary>
		public bool HasError { get; private set; }

		/// <summary>
		/// Complete command
		/// </summary>
		public System.Windows.Input.ICommand CompleteCommand => _completeCmd;

		#endregion Properties

		/// <summary>
		/// Accept visitor
		/// </summary>
		public override T Accept<T>(IControlViewModelVisitor<T> visitor)
			=> visitor.Visit(this);

		/// <summary>
		/// Handle initiailization from presenter
		/// </summary>
		public void Initialize(string prompt, string value, bool canUseCameraScanner, bool keyboardComp, bool canUseNfcReader, bool focusInput)
		{
			// Initialize...
			Prompt = prompt;
			// This goes through the property setter, so the start-up value is also sent to the
			// presenter's OnChangeValue.
			Value = value;
			KeyboardComp = keyboardComp;
			ShouldTakeFocus = focusInput;
			// No notifications are raised here, so the view reads these flags only at first
			// binding.
			CanUseCameraScanner = canUseCameraScanner;
			CanUseNfcReader = canUseNfcReader;
		}

		/// <summary>
		/// Update input state
		/// </summary>
		public void UpdateInputState(bool error, string text = "")
		{
			// Both values are set before either notification, so a handler never sees an error
			// flag paired with the old text.
			HasError = error;
			ErrorText = text;
			RaisePropertyChanged(nameof(HasError));
			RaisePropertyChanged(nameof(ErrorText));
		}

		/// <summary>
		/// Update field value
		/// </summary>
		/// <param name="value"></param>
		public void UpdateValue(string value)
		{
			// Update...
			Value = value;

			// Notify changes...
			RaisePropertyChanged(nameof(Value));
		}

		/// <summary>
		/// Navigation status is taken for the interface but has no effect on this control.
		/// </summary>
		public void UpdateCanMoveStatus(bool canMovePrevious, bool couldMoveNext)
		{
		}
	}
}
