/*
 * Narrows the image selection querist to the header's querist, forwarding only the prompt.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header {

    internal class ImageSelectionHeaderBridge : IImageSelectionHeaderQuerist {

        private readonly IImageSelectionQuerist _querist;

        public ImageSelectionHeaderBridge(IImageSelectionQuerist querist) {
            _querist = querist;
        }

        public string Prompt() {
            return _querist.Prompt();
        }
    }
}
