/*
 * Shows the prompt above a selection of images: Inject stores the presenter and starts its
 * OnInitialize, and Initialize sets the prompt text.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ImageSelection.Header;

/// <summary>
/// The prompt above a selection of images.
/// </summary>
public class ImageSelectionHeaderView : ControlBase, IImageSelectionHeaderView
{
    private IImageSelectionHeaderPresenter _presenter = null!;

    public ImageSelectionHeaderView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IImageSelectionHeaderPresenter presenter)
    {
        _presenter = presenter;
        // The presenter is set first, because ControlPresenter returns this field and it stays
        // null until Inject runs.
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string prompt) => this.TextView(Resource.Id.imageSelectionHeaderPrompt).Text = prompt;
}
