/*
 * Text input control that forwards every value change to the presenter. The constructor enrols and
 * starts OnInitialize, and the presenter sets the prompt, value and keyboard flags through
 * Initialize. The Value setter starts OnChangeValue with each new text, and CompleteCommand starts
 * OnCompleted. Error state arrives through IControlState.UpdateInputState, which notifies the view
 * of HasError and ErrorText.
 */
using System;
using System.Windows.Input;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    public class TextInputViewModel : ControlViewModel, ITextInputView, IControlState
    {
        private readonly ITextInputPresenter _presenter;
        private readonly Cmd _completeCmd;
        /// <summary>
        /// Starts empty, so Value reads as empty text until Initialize or UpdateValue sets it.
        /// </summary>
        private string _value = string.Empty;

        public TextInputViewModel(ITextInputPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            _completeCmd = new Cmd(() => _presenter.OnCompleted.Start(), true);
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        /// <summary>
        /// Starts as empty text rather than null, before any error state arrives.
        /// </summary>
        public string ErrorText { get; private set; } = string.Empty;

        public string Prompt { get; private set; }

        public string Value
        {
            get => _value;
            // Stores the text first, then starts OnChangeValue with it. No property change is
            // raised, so the view that typed the text is not notified back.
            set => _presenter.OnChangeValue.Start((_value = value));
        }

        public bool CanUseCameraScanner { get; private set; }
        public bool CanUseNfcReader { get; private set; }
        public bool IsMultiline { get; private set; }
        public bool IsUppercase { get; private set; }
        public bool ShowSuggestions { get; private set; }
        public bool IsPassword { get; private set; }
        public bool IsNumeric { get; private set; }
        public bool KeyboardComp { get; private set; }
        public bool IsUrl { get; private set; }
        public bool IsEmail { get; private set; }
        public bool AllowEmpty { get; private set; }
        public bool ShouldTakeFocus { get; private set; }
        public bool HasError { get; private set; }

        public ICommand CompleteCommand => _completeCmd;

        public override T Accept<T>(IControlViewModelVisitor<T> visitor) => visitor.Visit(this);

        void ITextInputView.Initialize(
            string prompt,
            string value,
            bool canUseCameraScanner,
            bool multiline,
            bool uppercase,
            bool suggestions,
            bool password,
            bool numeric,
            bool keyboardComp,
            bool url,
            bool email,
            bool canUseNfcReader,
            bool allowEmpty,
            bool focusInput,
            bool isGridTextInput)
        {
            Prompt = prompt;
            // Goes through the Value setter, so the initial value is also reported to the
            // presenter's OnChangeValue. isGridTextInput is not stored.
            Value = value;
            CanUseCameraScanner = canUseCameraScanner;
            IsMultiline = multiline;
            IsUppercase = uppercase;
            ShowSuggestions = suggestions;
            IsPassword = password;
            IsNumeric = numeric;
            KeyboardComp = keyboardComp;
            IsUrl = url;
            IsEmail = email;
            CanUseNfcReader = canUseNfcReader;
            AllowEmpty = allowEmpty;
            ShouldTakeFocus = focusInput;
        }

        /// <summary>
        /// Both properties are set before either notification, so a view reacting to HasError
        /// already sees the new ErrorText.
        /// </summary>
        void IControlState.UpdateInputState(bool error, string text)
        {
            HasError = error;
            ErrorText = text;
            RaisePropertyChanged(nameof(HasError));
            RaisePropertyChanged(nameof(ErrorText));
        }

        void ITextInputView.UpdateValue(string value)
        {
            // The setter passes the presenter's value back through OnChangeValue. Because the
            // setter raises nothing, RaisePropertyChanged is needed to push the new value to the
            // view.
            Value = value;
            RaisePropertyChanged(nameof(Value));
        }

        public void UpdateCanMoveStatus(bool canMovePrevious, bool couldMoveNext)
        {
            
        }
    }
}
