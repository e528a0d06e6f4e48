using FFImageLoading;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ImageSelection.Row
{
    /// <summary>
    /// Binds an image selection row, passing the presenter and the shared image service to the view
    /// together in one Inject call.
    /// </summary>
    internal class ImageSelectionRowBinder : ControlBinder<ImageSelectionRowView>
    {
        private readonly IImageSelectionRowPresenter _presenter;
        private readonly IImageService _imageService;

        public ImageSelectionRowBinder(IImageSelectionRowPresenter presenter, IImageService imageService) : base(presenter)
        {
            _presenter = presenter;
            _imageService = imageService;
        }

        public override int ResourceId => Resource.Layout.Item_Control_ImageSelection_Row;
        protected override void Bind(ImageSelectionRowView view) => view.Inject(_presenter, _imageService);
    }
}
