/*
 * Edits a text value. The prompt becomes the field's hint, the keyboard type follows the
 * presenter's flags, and the camera and NFC buttons appear only when offered. Each user edit goes
 * to the presenter's change step, and any editor action goes to its completion step. Values pushed
 * from the presenter go through SetValue, which raises the _updating flag so the resulting
 * TextChanged is not sent back. UpdateCanMoveStatus chooses the keyboard's action key, and
 * UpdateInputState shows or clears the error.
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
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.TextInput;

/// <summary>
/// A text field with its prompt; each change goes to the presenter, the keyboard's done key
/// completes it. A camera or NFC button shows when the presenter offers one.
/// </summary>
public class TextInputView : ControlBase, ITextInputView
{
    private ITextInputPresenter _presenter = null!;
    /// <summary>
    /// True only while SetValue is writing the field.
    /// </summary>
    private bool _updating;

    public TextInputView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    private TextInputLayout FieldLayout => this.TextInputLayout(Resource.Id.textInputLayout);
    private TextInputEditText Field => this.TextInputEditText(Resource.Id.textInputField);
    private MaterialButton ScanButton => this.MaterialButton(Resource.Id.textInputScanButton);
    private MaterialButton NfcButton => this.MaterialButton(Resource.Id.textInputNfcButton);

    public void Inject(ITextInputPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string prompt, string value, bool canUseCameraScanner, bool multiline, bool uppercase, bool suggestions,
        bool password, bool numeric, bool keyboardComp, bool url, bool email, bool canUseNfcReader, bool allowEmpty, bool focusInput,
        bool isGridTextInput)
    {
        FieldLayout.Hint = prompt;
        SetValue(value);
        // The input class comes from numeric, and the other flags are OR'd onto it. For example,
        // multiline text without suggestions gives ClassText | TextFlagMultiLine |
        // TextFlagNoSuggestions.
        Field.InputType = (numeric ? InputTypes.ClassNumber : InputTypes.ClassText)
                          | (multiline ? InputTypes.TextFlagMultiLine : 0)
                          | (password ? InputTypes.TextVariationPassword : 0)
                          | (email ? InputTypes.TextVariationEmailAddress : 0)
                          | (url ? InputTypes.TextVariationUri : 0)
                          | (suggestions ? 0 : InputTypes.TextFlagNoSuggestions);
        Field.TextChanged += (_, e) =>
        {
            // TextChanged fires synchronously while Field.Text is being set, so this flag filters
            // out changes made by the presenter; for example, UpdateValue("12") is not echoed back
            // as a change.
            if (!_updating)
            {
                _presenter.OnChangeValue.Start(e.Text.ToString());
            }
        };
        Field.SetOnEditorActionListener(new EditActionListener(_ => _presenter.OnCompleted.Start()));
        ScanButton.Visibility = canUseCameraScanner ? ViewStates.Visible : ViewStates.Gone;
        ScanButton.SetOnClickListener(new ActionClickListener(() => _presenter.OnRequestCameraScanner.Run()));
        NfcButton.Visibility = canUseNfcReader ? ViewStates.Visible : ViewStates.Gone;
        NfcButton.SetOnClickListener(new ActionClickListener(() => _presenter.OnRequestNfcReader.Run()));
        if (focusInput)
        {
            TakeFocus();
        }
    }

    private void SetValue(string value)
    {
        _updating = true;
        Field.Text = value;
        _updating = false;
    }

    public void UpdateValue(string value) => SetValue(value);

    public void UpdateCanMoveStatus(bool canMovePrevious, bool couldMoveNext)
    {
        // When a next control is available the key reads Next, otherwise Done. Both reach the
        // editor action listener and so the completion step.
        Field.ImeOptions = couldMoveNext ? ImeAction.Next : ImeAction.Done;
    }

    public void UpdateInputState(bool error, string text = "")
    {
        // A null Error removes the message from the layout.
        FieldLayout.Error = error ? text : null;
    }

    public override void TakeFocus() => Field.RequestFocus();
}
