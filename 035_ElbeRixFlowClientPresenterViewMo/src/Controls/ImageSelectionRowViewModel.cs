/*
 * Represents one row of an image selection, with a left item that is always set and an optional
 * right item. Initialize sets both sides silently. The two update methods each replace one side
 * after its selection state changes and raise a notification for that property only.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row;
    using ElbeRix.Framework.Util;

    public class ImageSelectionRowViewModel
        : ControlViewModel
        , IImageSelectionRowView
    {
        public ImageSelectionRowViewModel(IImageSelectionRowPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public IMaybe<ImageItem> RightItem { get; private set; }

        public ImageItem LeftItem { get; private set; }

        public void Initialize(ImageItem leftItem, IMaybe<ImageItem> rightItem)
        {
            LeftItem = leftItem;
            RightItem = rightItem;
        }

        public void UpdateLeftItemSelectness(ImageItem leftItem)
        {
            LeftItem = leftItem;
            RaisePropertyChanged("LeftItem");
        }

        public void UpdateRightItemSelectness(ImageItem rightItem)
        {
            // The update always wraps the item as present. A row that was initialized with no
            // right item therefore has one after this call.
            RightItem = rightItem.ToSome();
            RaisePropertyChanged("RightItem");
        }
    }
}
