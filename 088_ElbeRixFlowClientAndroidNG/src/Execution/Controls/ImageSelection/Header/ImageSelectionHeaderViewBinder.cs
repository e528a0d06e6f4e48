using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ImageSelection.Header;

public class ImageSelectionHeaderViewBinder : ControlBinder<ImageSelectionHeaderView>
{
    private readonly IImageSelectionHeaderPresenter _presenter;

    public ImageSelectionHeaderViewBinder(IImageSelectionHeaderPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_image_selection_header;

    protected override void Bind(ImageSelectionHeaderView view) => view.Inject(_presenter);
}
