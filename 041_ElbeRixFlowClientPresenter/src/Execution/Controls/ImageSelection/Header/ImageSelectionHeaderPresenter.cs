/*
 * Presents the image selection header: at initialization the view gets the prompt from the header
 * querist, and nothing is updated after that.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header {

    internal class ImageSelectionHeaderPresenter : ControlPresenter<IImageSelectionHeaderView>,
            IImageSelectionHeaderPresenter {

        private readonly IImageSelectionHeaderQuerist _querist;

        public ImageSelectionHeaderPresenter(IImageSelectionHeaderQuerist querist) {
            _querist = querist;
        }

        public override void Initialize(IImageSelectionHeaderView view) {
            view.Initialize(_querist.Prompt());
        }
    }
}
