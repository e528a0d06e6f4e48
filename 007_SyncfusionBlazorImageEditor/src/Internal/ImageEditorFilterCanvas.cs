using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.ComponentModel;

namespace Syncfusion.Blazor.ImageEditor.Internal
{
    /// <summary>
    /// Represents the Filter Canvas component for the ImageEditor.
    /// </summary>
    public class ImageEditorFilterCanvas : ComponentBase
    {
        /// <summary>
        /// Specifies the Identifier for the FilterCanvas.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string FilterId { get; set; }

        /// <summary>
        /// Specifies the TooltipText for the Filter.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string FilterTooltipText { get; set; }

        /// <summary>
        /// The buildRenderTree method creates a component and render it based on control properties.
        /// </summary>
        /// <param name="__builder">The __builder.</param>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // This is the preview tile for one filter: a fixed-size canvas with a centered caption
            // underneath.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "filter-wrapper");
            __builder.AddAttribute(2, "style", "box-sizing: content-box");
            __builder.OpenElement(3, "canvas");
            // The canvas is located by this id, so FilterId should be unique on the page. Two
            // tiles with the same id would make a lookup by id find only the first one.
            __builder.AddAttribute(4, "id", FilterId);
            // Inline CSS fixes the displayed size at 100 by 100 pixels. It sets no width or height
            // attribute, so the canvas bitmap keeps its own default resolution and is scaled to
            // fit.
            __builder.AddAttribute(5, "style", "width: 100px; height: 100px");
            __builder.CloseElement();
            __builder.AddMarkupContent(6, "\r\n    ");
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "style", "text-align: center");
            __builder.OpenElement(9, "span");
            // AddContent treats the caption as text, so markup inside FilterTooltipText is shown
            // literally rather than parsed.
            __builder.AddContent(10, FilterTooltipText);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
