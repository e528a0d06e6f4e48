/*
 * Shows the prompt of a list selection with a filter field and a camera scan button. Edits typed
 * into the field go to the presenter. UpdateFilter writes a value from the presenter with the
 * _updating flag raised, so the handler does not send it back.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Prompt;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Prompt;

/// <summary>
/// The list's prompt and, when it can be searched, its filter field.
/// </summary>
public class ListSelectionPromptView : ControlBase, IListSelectionPromptView
{
    private IListSelectionPromptPresenter _presenter = null!;

    public ListSelectionPromptView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IListSelectionPromptPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    /// <summary>
    /// True only while UpdateFilter sets the text; the TextChanged handler sends nothing then.
    /// </summary>
    private bool _updating;

    public void Initialize(string text, bool searchable, string filter, bool canUseCameraScanner)
    {
        this.TextView(Resource.Id.listSelectionPromptText).Text = text;
        var field = this.EditText(Resource.Id.listSelectionFilter);
        // A hidden field still holds the filter value.
        field.Visibility = searchable ? ViewStates.Visible : ViewStates.Gone;
        // Written before the handler is added, so the starting filter is not sent to the
        // presenter.
        UpdateFilter(filter);
        field.TextChanged += (_, e) =>
        {
            if (!_updating)
            {
                _presenter.OnChangeFilter.Start(e.Text.ToString());
            }
        };
        var scan = this.ImageButton(Resource.Id.listSelectionScanButton);
        // The scan button is hidden when the camera scanner cannot be used, but its listener is
        // set either way.
        scan.Visibility = canUseCameraScanner ? ViewStates.Visible : ViewStates.Gone;
        scan.SetOnClickListener(new ActionClickListener(() => _presenter.OnRequestCameraScanner.Run()));
    }

    public void UpdateFilter(string value)
    {
        _updating = true;
        // Setting Text raises TextChanged at once, inside the flag, so UpdateFilter("abc") reaches
        // the field but not the presenter.
        this.EditText(Resource.Id.listSelectionFilter).Text = value;
        _updating = false;
    }
}
