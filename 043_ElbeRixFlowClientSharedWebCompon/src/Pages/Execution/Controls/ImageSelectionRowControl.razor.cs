/*
 * Renders one row of an image selection grid. The left image card is always present, the right one
 * only when the row's optional RightItem holds a value, and each takes half the MudGrid width.
 * Each card shows the image and its title, with the same title repeated in a tooltip. A click, or
 * Enter without Ctrl, on a card calls ControlFocused and flips that ImageItem's selected state.
 * The selected state then sets the border style on the next render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls
{
    public class ImageSelectionRowControl : BaseControl<ImageSelectionRowViewModel>
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!TryGetViewModel(out ImageSelectionRowViewModel model))
            {
                return;
            }

            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "Style", "padding-bottom: 8px;");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
            {
                // Copying the item into a local makes the click and key lambdas below capture this
                // row's left item.
                var leftItem = model.LeftItem;
                grid.OpenComponent<MudItem>(3);
                grid.AddComponentParameter(4, "xs", 6);
                grid.AddComponentParameter(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ItemClicked(leftItem)));
                // Only the left column drops its right padding; the right column keeps the grid
                // default.
                grid.AddComponentParameter(6, "Style", "padding-right: 0");
                grid.AddComponentParameter(7, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => ItemFocused(e, leftItem)));
                // BuildItem takes a starting sequence number so both cards can share its code
                // without collisions. The left card starts at 9 and uses 9 to 38; the right card's
                // MudItem starts at 39, and its content starts at 44 and uses 44 to 73.
                grid.AddAttribute(8, "ChildContent", (RenderFragment)(item => BuildItem(item, leftItem, 9, "\r\n                ")));
                grid.CloseComponent();

                if (model.RightItem.TryGetValue(out ImageItem rightItem))
                {
                    grid.OpenComponent<MudItem>(39);
                    grid.AddComponentParameter(40, "xs", 6);
                    grid.AddComponentParameter(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ItemClicked(rightItem)));
                    grid.AddComponentParameter(42, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => ItemFocused(e, rightItem)));
                    grid.AddAttribute(43, "ChildContent", (RenderFragment)(item => BuildItem(item, rightItem, 44, "\r\n                    ")));
                    grid.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a card using sequence numbers seq to seq+29: the paper and image use seq to
        /// seq+13, the tooltip seq+14 to seq+16, its visible title seq+17 to seq+22, and the
        /// tooltip content title seq+23 to seq+29. The spacing string is the whitespace markup
        /// placed between the image and the title.
        /// </summary>
        private void BuildItem(RenderTreeBuilder item, ImageItem image, int seq, string spacing)
        {
            item.OpenComponent<MudPaper>(seq);
            item.AddComponentParameter(seq + 1, "Outlined", true);
            item.AddComponentParameter(seq + 2, "Class", "imageSelectionOption");
            item.AddComponentParameter(seq + 3, "Style", PaperStyle(image));
            // tabindex 0 makes the card focusable, so Enter presses on it can reach the onkeydown
            // handler given to the surrounding MudItem.
            item.AddComponentParameter(seq + 4, "tabindex", "0");
            item.AddAttribute(seq + 5, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenElement(seq + 6, "div");
                paper.AddAttribute(seq + 7, "class", "imageSelectionImageContainer");
                paper.OpenElement(seq + 8, "img");
                paper.AddAttribute(seq + 9, "src", image.Url());
                paper.AddAttribute(seq + 10, "class", "imageSelectionImage image-selection-prevent-drag");
                paper.AddAttribute(seq + 11, "alt", "image");
                paper.CloseElement();
                paper.CloseElement();

                paper.AddMarkupContent(seq + 12, spacing);
                paper.OpenElement(seq + 13, "div");
                paper.OpenComponent<MudTooltip>(seq + 14);
                paper.AddComponentParameter(seq + 15, "Placement", Placement.Right);
                paper.AddAttribute(seq + 16, "ChildContent", (RenderFragment)(tooltip => BuildTitle(tooltip, image, seq + 17, "imageSelectionImageText")));
                paper.AddAttribute(seq + 23, "TooltipContent", (RenderFragment)(tooltip => BuildTitle(tooltip, image, seq + 24, "imageSelectionTooltipContent")));
                paper.CloseComponent();
                paper.CloseElement();
            }));
            item.CloseComponent();
        }

        /// <summary>
        /// Writes a div with the given CSS class around a body2 MudText holding the image title,
        /// using seq to seq+5. It serves both the visible title and the tooltip content.
        /// </summary>
        private static void BuildTitle(RenderTreeBuilder builder, ImageItem image, int seq, string cssClass)
        {
            builder.OpenElement(seq, "div");
            builder.AddAttribute(seq + 1, "class", cssClass);
            builder.OpenComponent<MudText>(seq + 2);
            builder.AddComponentParameter(seq + 3, "Typo", Typo.body2);
            builder.AddAttribute(seq + 4, "ChildContent", (RenderFragment)(text => text.AddContent(seq + 5, image.Title())));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private string PaperStyle(ImageItem item)
        {
            return "cursor: pointer; text-align: center; height: 100%; " + BorderStyle(item);
        }

        /// <summary>
        /// A selected item gets a 2px blue border and a shadow, and its margin drops from 2px to
        /// 1px; an unselected item only gets a 2px margin.
        /// </summary>
        private string BorderStyle(ImageItem item)
        {
            return item.IsSelected()
                ? "border: 2px solid #007fc1; box-shadow: 0 8px 16px 0 rgba(0,0,0,0.2) !important; transition: box-shadow 0ms; margin: 1px"
                : "margin: 2px";
        }

        /// <summary>
        /// Toggles selection, so a selected item becomes unselected and the reverse; the new border
        /// shows when the component re-renders.
        /// </summary>
        private void ItemClicked(ImageItem item)
        {
            ControlFocused();
            item.SetSelected(!item.IsSelected());
        }

        /// <summary>
        /// Acts only on Enter without Ctrl and toggles selection the same way a click does. Code
        /// names the physical key, so this matches the main Enter key, and all other keys are
        /// ignored.
        /// </summary>
        private void ItemFocused(KeyboardEventArgs e, ImageItem item)
        {
            if (!e.CtrlKey && e.Code == "Enter")
            {
                ControlFocused();
                item.SetSelected(!item.IsSelected());
            }
        }
    }
}
