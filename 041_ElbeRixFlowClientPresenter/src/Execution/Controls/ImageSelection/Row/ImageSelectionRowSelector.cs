/*
 * Wraps a row presenter for mapper dispatch and exposes it publicly, so the image selection group
 * can report it as completed.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row {

    public class ImageSelectionRowSelector : IControlSelector {

        public ImageSelectionRowSelector(IImageSelectionRowPresenter presenter) {
            Presenter = presenter;
        }

        public IImageSelectionRowPresenter Presenter { get; }

        public T Select<T>(IControlMapper<T> mapper) {
            return mapper.ImageSelectionRow(Presenter);
        }
    }
}
