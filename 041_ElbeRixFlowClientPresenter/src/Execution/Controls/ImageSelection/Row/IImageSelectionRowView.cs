/*
 * View contract for a row of left and right image items; after Initialize, each side's
 * selectedness is updated by its own method.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row
{

    public interface IImageSelectionRowView
    {
        void Initialize(ImageItem leftItem, Framework.Util.IMaybe<ImageItem> rightItem);
        void UpdateLeftItemSelectness(ImageItem leftItem);
        void UpdateRightItemSelectness(ImageItem rightItem);
    }
}
