/*
 * Presents a numeric input control whose text can come from typing, a camera scan or an NFC tag.
 * Text from each of these goes through ChangeValue. ChangeValue validates the text with the view's
 * numeric check and writes the parsed number, or null when the text is invalid, to the mutator.
 * Scanned and NFC text is also accepted, which signals the completed listener when it is valid.
 * The view is initialized with the prompt, the current value, scanner and NFC availability and the
 * keyboard preference, and it is asked to take focus only on the first initialization.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput
{
	using System;
	using System.Threading.Tasks;
	using ElbeRix.Flow.Client.Presenter.Execution.Controls.States;
	using ElbeRix.Flow.Client.Presenter.Preferences;
	using ElbeRix.Flow.Client.Presenter.Shared;
	using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;
	using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
	using ElbeRix.Flow.Client.Presenter.Shared.NFCReader;
	using ElbeRix.Framework.Util;

	public class NumericInputPresenter : ControlPresenter<INumericInputView>, INumericInputPresenter
	{
		private readonly INumericInputQuerist _querist;
		private readonly INumericInputMutator _mutator;
		private readonly ICameraScannerService _cameraScannerService;
		private readonly IControlCompletedListener _completedListener;
		private readonly IControlMoveFocusListener _controlMoveFocusListener;
		private readonly IPreferences _preferences;
		private readonly INfcReaderService _nfcReaderService;
		private readonly IFeedbackService _errorFeedbackService;
		private readonly bool _shouldGetAutoFocus;
		/// <summary>
		/// Set after the first Initialize so that a later Initialize, for example on a re-created
		/// view, no longer asks for auto focus.
		/// </summary>
		private bool _hasBeenInitializedBefore;

		public NumericInputPresenter(INumericInputQuerist querist, INumericInputMutator mutator,
			ICameraScannerService cameraScannerService, IControlCompletedListener completedListener, IControlMoveFocusListener controlMoveFocusListener,
			IPreferences preferences, INfcReaderService nfcReaderService, IFeedbackService errorFeedbackService, bool shouldGetAutoFocus)
		{
			_querist = querist;
			_mutator = mutator;
			_cameraScannerService = cameraScannerService;
			_completedListener = completedListener;
			_controlMoveFocusListener = controlMoveFocusListener;
			_preferences = preferences;
			_nfcReaderService = nfcReaderService;
			_errorFeedbackService = errorFeedbackService;
			_shouldGetAutoFocus = shouldGetAutoFocus;

			OnChangeValue = new ActionStartableCommand<string>(ChangeValue);
			OnRequestCameraScanner = new UICommand(RequestCameraScanner);
			OnRequestNfcReader = new UICommand(RequestNfcReader);
			OnCompleted = new ActionStartableCommand(Completed);
			OnMovePrevious = new ActionStartableCommand(MovePrevious);
			OnRequestCanMoveFocus = new ActionStartableCommand(RequestCanMovePrevious);
		}
		
		public IStartableCommand<string> OnChangeValue { get; }
		public IStartableCommand OnCompleted { get; }
		public IUICommand OnRequestCameraScanner { get; }
		public IUICommand OnRequestNfcReader { get; }
		public IStartableCommand OnRequestCanMoveFocus { get; }

		public override bool WantsScanningFocus => true;
		
		public IStartableCommand OnMovePrevious { get; }

		public override void Initialize(INumericInputView view)
		{
			view.Initialize(_querist.Prompt(), _querist.Value(),
				_cameraScannerService.IsCameraScannerAvailable(), _preferences.KeyboardCompatibility, _nfcReaderService.IsNfcReaderAvailable(), FocusInput());
			_hasBeenInitializedBefore = true;
		}

		/// <summary>
		/// True only on the first Initialize and only when the constructor asked for auto focus:
		/// the first call returns _shouldGetAutoFocus, and every later call returns false.
		/// </summary>
		private bool FocusInput()
		{
			return !_hasBeenInitializedBefore && _shouldGetAutoFocus;
		}

		private void Completed()
		{
			// The listener is told only when the querist judges the output acceptable; otherwise
			// the request does nothing.
			if (_querist.IsOutputAcceptable())
			{
				_completedListener.ControlCompleted(this);
			}
		}

		private void RequestCanMovePrevious()
		{
			// Reports two flags to the view: whether focus can move back, and whether it could
			// move forward.
			View.Post(view => view.UpdateCanMoveStatus(_controlMoveFocusListener.CanMoveToPreviousControl(this),
				_controlMoveFocusListener.CouldMoveToNextControl(this)));
		}

		private void MovePrevious()
		{
			_controlMoveFocusListener.MoveToPreviousControl(this);
		}

		private void ChangeValue(string value, bool accept)
		{
			// Validation runs on every call, even when the text is unchanged, so the view's error
			// state is always refreshed.
			var (valid, number) = View.IsValidNumericInput(value, _querist.AllowEmpty());
			// The mutator is written only when the text differs from the querist's value; invalid
			// text stores null so that an earlier number does not remain.
			if (value != _querist.Value())
			{
				if (valid)
				{
					_mutator.SetValue(number);
				}
				else
				{
					_mutator.SetValue(null);
				}
			}

			// Both flags are already computed, so the non-short-circuit & acts like &&.
			// AcceptValue notifies the listener directly and does not consult IsOutputAcceptable,
			// unlike Completed.
			if (accept & valid)
			{
				AcceptValue();
			}
		}

		/// <summary>
		/// Typed changes never accept the value; only scanned or NFC input passes accept as true.
		/// </summary>
		private void ChangeValue(string value)
		{
			ChangeValue(value, false);
		}

		private void AcceptValue()
		{
			_completedListener.ControlCompleted(this);
		}

		/// <summary>
		/// Shows the scanned text, then applies and accepts it. If the querist's value still does
		/// not match the scanned text afterwards, the error feedback service is notified.
		/// </summary>
		protected override void ReceiveScannedValue(string value)
		{
			View.Post(view => view.UpdateValue(value));
			ChangeValue(value, true);
			if (value != _querist.Value())
			{
				_errorFeedbackService.Notify();
			}
		}

		/// <summary>
		/// When the scan yields no value, nothing happens; otherwise the result takes the same path
		/// as any scanned value.
		/// </summary>
		private async Task RequestCameraScanner()
		{
			(await _cameraScannerService
					.TryScan(CameraScanOverlay.Regular))
					.IfSome(ReceiveScannedValue);
		}

		/// <summary>
		/// Takes the same show, change and accept steps as a scan, but gives no error feedback when
		/// the stored value differs from the text read.
		/// </summary>
		private async Task RequestNfcReader()
		{

			(await _nfcReaderService
				.TryRead(Actually.Yes("Read value from tag"))).IfSome(value => {
					View.Post(view => view.UpdateValue(value));
					ChangeValue(value, true);
				});
		}
	}
}
