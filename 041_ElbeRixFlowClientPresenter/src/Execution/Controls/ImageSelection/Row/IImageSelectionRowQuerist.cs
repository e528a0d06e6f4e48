/*
 * Supplies one row's items: a left ImageItem and a right one that, unlike the left, is wrapped in
 * IMaybe.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row
{

    public interface IImageSelectionRowQuerist
    {
        ImageItem LeftItem();
        IMaybe<ImageItem> RightItem();
    }
}
