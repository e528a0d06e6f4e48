/*
 * Lets a control mapper dispatch on the image selection header by passing the wrapped presenter to
 * its ImageSelectionHeader method.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header {

    public class ImageSelectionHeaderSelector : IControlSelector {

        private readonly IImageSelectionHeaderPresenter _presenter;

        public ImageSelectionHeaderSelector(IImageSelectionHeaderPresenter presenter) {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper) {
            return mapper.ImageSelectionHeader(_presenter);
        }
    }
}
