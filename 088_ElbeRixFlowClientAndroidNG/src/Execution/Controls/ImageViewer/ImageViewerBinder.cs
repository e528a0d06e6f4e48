using FFImageLoading;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ImageViewer
{
    /// <summary>
    /// Binds the image viewer layout, passing the presenter and the FFImageLoading image service to
    /// the view together in one Inject call.
    /// </summary>
    internal class ImageViewerBinder : ControlBinder<ImageViewerView>
    {
        private readonly IImageViewerPresenter _presenter;
        private readonly IImageService _imageService;

        public ImageViewerBinder(IImageViewerPresenter presenter,
            IImageService imageService) : base(presenter)
        {
            _presenter = presenter;
            _imageService = imageService;
        }

        public override int ResourceId => Resource.Layout.Item_Control_ImageViewerView;
        protected override void Bind(ImageViewerView view) => view.Inject(_presenter, _imageService);
    }
}
