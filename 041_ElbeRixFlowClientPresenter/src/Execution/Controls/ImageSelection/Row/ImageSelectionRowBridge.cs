/*
 * Gives a row presenter its two image items: the left one at the stored index and, when it exists,
 * the right one at the next index. Both read and write through the shared querist and mutator.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row {

    internal class ImageSelectionRowBridge : IImageSelectionRowQuerist {

        private readonly IImageSelectionQuerist _querist;
        private readonly IImageSelectionMutator _mutator;
        private readonly int _leftIndex;

        public ImageSelectionRowBridge(IImageSelectionQuerist querist,
                                       IImageSelectionMutator mutator,
                                       int leftIndex) {
            _querist = querist;
            _mutator = mutator;
            _leftIndex = leftIndex;
        }

        public ImageItem LeftItem() {
            return new ImageItem(_querist, _mutator, _leftIndex);
        }

        public IMaybe<ImageItem> RightItem() {
            if (!HasRightItem()) {
                return Actually.No<ImageItem>();
            }
            return new ImageItem(_querist, _mutator, _leftIndex + 1).ToSome();
        }

        /// <summary>
        /// True only when a later index exists; with 5 items, leftIndex 4 gives 4 &lt; 4, which is
        /// false, so that row has only a left item.
        /// </summary>
        private bool HasRightItem() {
            return _leftIndex < (_querist.NumberOfItems() - 1);
        }
    }
}
