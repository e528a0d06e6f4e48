/*
 * Immutable row entry in a presented list. The texts, optional color, position, first-item flag
 * and link flag are all fixed at construction. IsCategory is false, which separates it from
 * category headers.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListPresentation
{
    public class ListPresentationListRowViewModel : ListPresentationListItemViewModel
    {
        public string LargeText { get; }
        public string SmallText { get; }
        /// <summary>
        /// Wrapped in IMaybe, so a row may carry no color at all.
        /// </summary>
        public IMaybe<ColorCode> ItemColorStyle { get; }
        public bool IsFirstItem { get; }
        public ListPresentationPosition Position { get; }
        public bool HasLink { get; }

        public ListPresentationListRowViewModel(string largeText, string smallText, IMaybe<ColorCode> itemColorStyle, bool isFirstItem,
            ListPresentationPosition position, bool hasLink)
        {
            LargeText = largeText;
            SmallText = smallText;
            ItemColorStyle = itemColorStyle;
            IsFirstItem = isFirstItem;
            Position = position;
            HasLink = hasLink;
        }

        public override bool IsCategory => false;
    }
}
