/*
 * Shows a check box labelled with the prompt and reports each change of its state to the presenter
 * through OnChangeCheckedState.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.CheckBox;

/// <summary>
/// A check box with its prompt; its state goes to the presenter.
/// </summary>
public class CheckBoxView : ControlBase, ICheckBoxView
{
    private ICheckBoxPresenter _presenter = null!;

    public CheckBoxView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    /// <summary>
    /// GetView looks the box up again on each use, and the ! assumes the layout always holds
    /// checkBoxValue.
    /// </summary>
    private global::Android.Widget.CheckBox Box => GetView<global::Android.Widget.CheckBox>(Resource.Id.checkBoxValue)!;

    public void Inject(ICheckBoxPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string prompt, bool isChecked)
    {
        Box.Text = prompt;
        // Checked is set before the handler is attached, so the starting state is not reported
        // back as a user change.
        Box.Checked = isChecked;
        Box.CheckedChange += (_, e) => _presenter.OnChangeCheckedState.Start(e.IsChecked);
    }
}
