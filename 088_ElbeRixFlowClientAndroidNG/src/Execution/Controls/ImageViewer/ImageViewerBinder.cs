using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ImageViewer
{
    /// <summary>
    /// Binds the image viewer layout, passing the presenter to the view, which loads its images
    /// itself.
    /// </summary>
    internal class ImageViewerBinder : ControlBinder<ImageViewerView>
    {
        private readonly IImageViewerPresenter _presenter;

        public ImageViewerBinder(IImageViewerPresenter presenter) : base(presenter)
        {
            _presenter = presenter;
        }

        public override int ResourceId => Resource.Layout.Item_Control_ImageViewerView;
        protected override void Bind(ImageViewerView view) => view.Inject(_presenter);
    }
}
