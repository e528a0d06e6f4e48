/*
 * Wraps an image viewer presenter so a control mapper can dispatch on it through its ImageViewer
 * method.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer {

    public class ImageViewerSelector : IControlSelector {

        private readonly IImageViewerPresenter _presenter;

        public ImageViewerSelector(IImageViewerPresenter presenter) {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper) {
            return mapper.ImageViewer(_presenter);
        }
    }
}
