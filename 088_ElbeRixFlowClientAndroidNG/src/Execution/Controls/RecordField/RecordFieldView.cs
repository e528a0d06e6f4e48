/*
 * Shows a record field's prompt and value as text. Inject stores the presenter and starts its
 * initialization; Initialize fills in the prompt, sizes and sets the value, and UpdateValue later
 * replaces only the value text.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.RecordField;

/// <summary>
/// A read-only field of a record: its prompt and value.
/// </summary>
public class RecordFieldView : ControlBase, IRecordFieldView
{
    private IRecordFieldPresenter _presenter = null!;

    public RecordFieldView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IRecordFieldPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string prompt, string value, bool bigText, bool focusable)
    {
        this.TextView(Resource.Id.recordFieldPrompt).Text = prompt;
        var valueView = this.TextView(Resource.Id.recordFieldValue);
        // TextSize is in scaled pixels, so a big-text field shows its value at 22sp instead of
        // 14sp, while the prompt keeps the size from its layout.
        valueView.TextSize = bigText ? 22 : 14;
        valueView.Focusable = focusable;
        UpdateValue(value);
    }

    public void UpdateValue(string value) => this.TextView(Resource.Id.recordFieldValue).Text = value;
}
