/*
 * Presents one text field and keeps the field, the mutator and the focus listeners in step.
 * Initialize sends the view its configuration. Changes typed by the user are stored without
 * accepting the field. Scanned or NFC-read values are pushed to the view and may complete the
 * control straight away. URL and email modes ask the view to check and correct the value before it
 * is stored. Multiline scans are appended to the existing text instead of replacing it.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.States;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;
using ElbeRix.Flow.Client.Presenter.Shared.NFCReader;
using ElbeRix.Framework.Util;
using static ElbeRix.Flow.Client.Presenter.Execution.Controls.States.EmailErrorState;
using static ElbeRix.Flow.Client.Presenter.Execution.Controls.States.UrlErrorState;
using static ElbeRix.Flow.Client.Presenter.Shared.CameraScanner.CameraScanOverlay;
using static System.Environment;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput
{
    public class TextInputPresenter : ControlPresenter<ITextInputView>, ITextInputPresenter
    {
        private readonly ITextInputQuerist _querist;
        private readonly ITextInputMutator _mutator;
        private readonly ICameraScannerService _cameraScannerService;
        private readonly IControlCompletedListener _completedListener;
        private readonly IControlMoveFocusListener _controlMovePreviousListener;
        private readonly IPreferences _preferences;
        private readonly INfcReaderService _nfcReaderService;
        private readonly bool _shouldGetAutoFocus;
        /// <summary>
        /// Set after the first Initialize. It stops the field from taking autofocus again when the
        /// view is initialized a second time.
        /// </summary>
        private bool _hasBeenInitializedBefore;

        public TextInputPresenter(ITextInputQuerist querist,
            ITextInputMutator mutator,
            ICameraScannerService cameraScannerService,
            IControlCompletedListener completedListener,
            IControlMoveFocusListener controlMovePreviousListener,
            IPreferences preferences,
            INfcReaderService nfcReaderService, 
            bool shouldGetAutoFocus)
        {
            _querist = querist;
            _mutator = mutator;
            _cameraScannerService = cameraScannerService;
            _completedListener = completedListener;
            _controlMovePreviousListener = controlMovePreviousListener;
            _preferences = preferences;
            _nfcReaderService = nfcReaderService;
            _shouldGetAutoFocus = shouldGetAutoFocus;

            OnChangeValue = new ActionStartableCommand<string>(ChangeValue);
            OnRequestCameraScanner = new UICommand(RequestCameraScanner);
            OnRequestNfcReader = new UICommand(RequestNfcReader);
            OnCompleted = new ActionStartableCommand(Completed);
            OnMovePrevious = new ActionStartableCommand(MovePrevious);
            OnRequestCanMoveFocus = new ActionStartableCommand(RequestCanMoveFocus);
        }

        public IStartableCommand<string> OnChangeValue { get; }
        public IStartableCommand OnCompleted { get; }
        public IUICommand OnRequestCameraScanner { get; }
        public IUICommand OnRequestNfcReader { get; }
        public IStartableCommand OnMovePrevious { get; }
        public IStartableCommand OnRequestCanMoveFocus { get; }

        public override void Initialize(ITextInputView view)
        {
            view.Initialize(
                _querist.Prompt(),
                _querist.ForceUppercase() ? _querist.Text().ToUpper() : _querist.Text(),
                _cameraScannerService.IsCameraScannerAvailable(),
                _querist.IsMultiline(),
                _querist.ForceUppercase(),
                _querist.EnableSuggestions(),
                _querist.PasswordMask(),
                _querist.ForceNumericInput(),
                _preferences.KeyboardCompatibility,
                _querist.ForceUrlInput(),
                _querist.ForceEmailInput(),
                _nfcReaderService.IsNfcReaderAvailable(),
                _querist.AllowEmpty(),
                FocusInput(),
                _querist.IsGridTextInput()
            );
            _hasBeenInitializedBefore = true;
        }

        /// <summary>
        /// Gives true only on the first Initialize, and only when autofocus was requested.
        /// </summary>
        private bool FocusInput() => !_hasBeenInitializedBefore && _shouldGetAutoFocus;

        /// <summary>
        /// The control is marked complete only when the querist accepts the current output.
        /// Otherwise the request is dropped silently.
        /// </summary>
        private void Completed()
        {
            if (_querist.IsOutputAcceptable())
            {
                _completedListener.ControlCompleted(this);
            }
        }

        private void ChangeValue(string value)
        {
            ChangeValue(value, false);
        }

        /// <summary>
        /// The check compares the raw value against the stored text, but it is the corrected value
        /// that gets written. Acceptance needs both the accept flag and a value that is present
        /// after the check.
        /// </summary>
        private void ChangeValue(string value, bool accept)
        {
            var (valueIsPresent, fixedValue) = CheckValueState(value);
            if (value != _querist.Text())
            {
                _mutator.SetText(fixedValue);
            }

            if (accept && valueIsPresent)
                AcceptValue();
        }

        /// <summary>
        /// URL mode takes precedence over email mode. The view does the validation and returns
        /// whether a value is present, along with the corrected text. In plain mode the value
        /// passes unchanged and counts as present.
        /// </summary>
        private (bool, string) CheckValueState(string value)
        {
            if (_querist.ForceUrlInput())
            {
                return View.IsValidUrlInput(value);
            }

            if (_querist.ForceEmailInput())
            {
                return View.IsValidEmailInput(value);
            }

            return (true, value);
        }

        private void MovePrevious() => _controlMovePreviousListener.MoveToPreviousControl(this);

        /// <summary>
        /// Both focus checks run inside the posted callback, so they reflect the listener's state
        /// when the view applies the update.
        /// </summary>
        private void RequestCanMoveFocus() =>
            View.Post(view => view.UpdateCanMoveStatus(
                _controlMovePreviousListener.CanMoveToPreviousControl(this),
                _controlMovePreviousListener.CouldMoveToNextControl(this)
            ));

        /// <summary>
        /// Unlike Completed, this skips the IsOutputAcceptable check. It relies on the check in
        /// ChangeValue instead.
        /// </summary>
        private void AcceptValue() => _completedListener.ControlCompleted(this);

        private async Task RequestCameraScanner()
        {
            // A cancelled or empty scan yields none, and the field is left unchanged.
            var scannedResult = await _cameraScannerService.TryScan(Regular);
            scannedResult.IfSome(ReceiveScannedValue);
        }

        /// <summary>
        /// A field that is not dirty is replaced. A dirty one has the scan added on a new line. For
        /// example, dirty text "A" with scan "B" gives "A", then a line break, then "B". Dirty
        /// empty text with scan "B" gives just "B".
        /// </summary>
        private static string AppendForMultiline(string previousValue, string scannedValue, bool isDirty)
        {
            if (!isDirty)
            {
                return scannedValue;
            }

            return string.IsNullOrEmpty(previousValue) ? scannedValue : previousValue + NewLine + scannedValue;
        }

        protected override void ReceiveScannedValue(string value)
        {
            // Single-line fields are always replaced by the scan. Multiline fields append to the
            // text according to the dirty flag.
            var newValue = _querist.IsMultiline() ? AppendForMultiline(_querist.Text(), value, _querist.IsDirty()) : value;
            if (_querist.ForceUppercase())
            {
                newValue = newValue.ToUpper();
            }

            // The view receives the same text that is stored next, including the upper-case
            // conversion.
            View.Post(view => view.UpdateValue(newValue));

            // Only single-line scans are accepted straight away. Multiline scans stay open so more
            // lines can be added.
            ChangeValue(newValue, !_querist.IsMultiline());
        }

        /// <summary>
        /// Always true, so this control asks for the scanning focus.
        /// </summary>
        public override bool WantsScanningFocus => true;

        private async Task RequestNfcReader()
        {
            // An NFC value is always accepted immediately. Unlike a camera scan, it is neither
            // upper-cased here nor appended in multiline mode.
            var result = await _nfcReaderService.TryRead(Actually.Yes("Read value from tag"));
            result.IfSome(
                value =>
                {
                    View.Post(view => view.UpdateValue(value));
                    ChangeValue(value, true);
                });
        }
    }
}
