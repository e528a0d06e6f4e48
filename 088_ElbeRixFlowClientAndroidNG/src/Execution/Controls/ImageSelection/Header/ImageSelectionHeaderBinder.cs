/*
 * Binds an ImageSelectionHeaderView to its presenter: the constructor hands the presenter to the
 * ControlBinder base and keeps it, ResourceId names control_image_selection_header, and Bind
 * passes it to Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ImageSelection.Header;

public class ImageSelectionHeaderBinder : ControlBinder<ImageSelectionHeaderView>
{
    private readonly IImageSelectionHeaderPresenter _presenter;

    public ImageSelectionHeaderBinder(IImageSelectionHeaderPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_image_selection_header;

    protected override void Bind(ImageSelectionHeaderView view) => view.Inject(_presenter);
}
