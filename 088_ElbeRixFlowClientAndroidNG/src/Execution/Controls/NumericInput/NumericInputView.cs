/*
 * Shows a number field that uses the prompt as its hint. Typed changes go to the presenter's
 * change-value command, and an editor action on the keyboard sends the completed command.
 * UpdateValue writes a value from the presenter with the _updating flag raised, so the change is
 * not sent back. UpdateCanMoveStatus picks the keyboard action, and UpdateInputState shows or
 * clears the error.
 */
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using Google.Android.Material.Button;
using Google.Android.Material.TextField;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.NumericInput;

/// <summary>
/// A number field with its prompt; each change goes to the presenter, the done key completes it.
/// </summary>
public class NumericInputView : ControlBase, INumericInputView
{
    private INumericInputPresenter _presenter = null!;
    /// <summary>
    /// True only while UpdateValue sets the text, so the TextChanged handler skips that change.
    /// </summary>
    private bool _updating;

    public NumericInputView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    /// <summary>
    /// These three are looked up on each access rather than stored.
    /// </summary>
    private TextInputLayout FieldLayout => this.TextInputLayout(Resource.Id.numericInputLayout);
    private TextInputEditText Field => this.TextInputEditText(Resource.Id.numericInputField);
    private MaterialButton ScanButton => this.MaterialButton(Resource.Id.numericInputScanButton);

    public void Inject(INumericInputPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string prompt, string value, bool canUseCameraScanner, bool keyboardComp, bool canUseNfcReader, bool focusInput)
    {
        FieldLayout.Hint = prompt;
        // Set before the handler is added, so the starting value is not sent to the presenter.
        UpdateValue(value);
        // Allows digits, a decimal point and a sign, so input such as -3.5 can be typed.
        Field.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal | InputTypes.NumberFlagSigned;
        Field.TextChanged += (_, e) =>
        {
            if (!_updating)
            {
                _presenter.OnChangeValue.Start(e.Text.ToString());
            }
        };
        // The action argument is discarded and the completed command is sent.
        Field.SetOnEditorActionListener(new EditActionListener(_ => _presenter.OnCompleted.Start()));
        // The scan button is hidden with Gone when the camera scanner cannot be used.
        ScanButton.Visibility = canUseCameraScanner ? ViewStates.Visible : ViewStates.Gone;
        if (focusInput)
        {
            TakeFocus();
        }
    }

    public void UpdateValue(string value)
    {
        _updating = true;
        // Setting Text raises TextChanged at once, while the flag is still raised.
        Field.Text = value;
        _updating = false;
    }

    public void UpdateCanMoveStatus(bool canMovePrevious, bool couldMoveNext)
    {
        // Next when a following control exists, otherwise Done.
        Field.ImeOptions = couldMoveNext ? ImeAction.Next : ImeAction.Done;
    }

    public void UpdateInputState(bool error, string text = "")
    {
        // Passing false clears the message by setting Error to null.
        FieldLayout.Error = error ? text : null;
    }

    public override void TakeFocus() => Field.RequestFocus();
}
