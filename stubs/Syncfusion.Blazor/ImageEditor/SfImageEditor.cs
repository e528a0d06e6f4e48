// Stand-in for Syncfusion's Blazor image editor (Syncfusion.Blazor.ImageEditor, not served here):
// the image on a canvas, drawn on freehand with the pointer (the "Annotation" tool, on by
// default), "Reset" back to the opened image, and the toolbar's own items (by Id) reported
// through ImageEditorEvents.ToolbarItemClicked. GetImageDataAsync gives the drawing as PNG.
// The other built-in tools (zoom, crop, filters, frames, resize) are not drawn.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Navigations
{
    public enum ItemAlign
    {
        Left,
        Center,
        Right
    }

    public class ItemModel
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string TooltipText { get; set; }
        public string PrefixIcon { get; set; }
        public string SuffixIcon { get; set; }
        public ItemAlign Align { get; set; }
    }

    public class ClickEventArgs
    {
        public ItemModel Item { get; set; }
    }
}

namespace Syncfusion.Blazor.ImageEditor
{
    public class ImageEditorToolbarItemModel : ItemModel
    {
        /// <summary>The name of a built-in tool; empty for an item of the page's own.</summary>
        public string Name { get; set; }
    }

    public class ImageEditorEvents : ComponentBase
    {
        [CascadingParameter] public SfImageEditor Parent { get; set; }
        [Parameter] public EventCallback<ClickEventArgs> ToolbarItemClicked { get; set; }

        protected override void OnInitialized()
        {
            if (Parent != null)
            {
                Parent.Delegates = this;
            }
        }
    }

    public class SfImageEditor : ComponentBase, IAsyncDisposable
    {
        private readonly string dataId = "sf-image-editor-" + Guid.NewGuid().ToString("N");
        private ElementReference _canvas;
        private IJSObjectReference _module;

        [Inject] private IJSRuntime JS { get; set; }

        [Parameter] public string Height { get; set; } = "100%";
        [Parameter] public string Width { get; set; } = "100%";
        [Parameter] public List<ImageEditorToolbarItemModel> Toolbar { get; set; } = new();
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal ImageEditorEvents Delegates { get; set; }

        private async Task<IJSObjectReference> Module() =>
            _module ??= await JS.InvokeAsync<IJSObjectReference>("import", "./_content/Syncfusion.Blazor/imageeditor.js");

        /// <summary>Opens the image at the address (a URL or data URL) on the canvas.</summary>
        public async Task OpenAsync(string url) => await (await Module()).InvokeVoidAsync("open", _canvas, url);

        /// <summary>The image with its drawing, as PNG bytes.</summary>
        public async Task<byte[]> GetImageDataAsync() => await (await Module()).InvokeAsync<byte[]>("getImageData", _canvas);

        private async Task Clicked(ImageEditorToolbarItemModel item)
        {
            if (item.Name == "Reset")
            {
                await (await Module()).InvokeVoidAsync("reset", _canvas);
            }

            if (Delegates != null)
            {
                await Delegates.ToolbarItemClicked.InvokeAsync(new ClickEventArgs { Item = item });
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfImageEditor>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "id", dataId);
            builder.AddAttribute(6, "class", "e-image-editor");
            builder.AddAttribute(7, "style", $"display: flex; flex-direction: column; height: {Height}; width: {Width}");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "e-toolbar");
            builder.AddAttribute(10, "style", "display: flex; gap: 4px; justify-content: center; padding: 4px");
            foreach (var item in Toolbar.Where(i => string.IsNullOrEmpty(i.Name) || i.Name is "Annotation" or "Reset"))
            {
                builder.OpenElement(11, "button");
                builder.AddAttribute(12, "type", "button");
                builder.AddAttribute(13, "id", item.Id ?? "e-ie-" + item.Name);
                builder.AddAttribute(14, "title", item.TooltipText ?? item.Name);
                builder.AddAttribute(15, "onclick", EventCallback.Factory.Create(this, () => Clicked(item)));
                builder.AddContent(16, item.Text ?? item.TooltipText ?? item.Name);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.OpenElement(17, "canvas");
            builder.AddAttribute(18, "style", "flex: 1; min-height: 0; max-width: 100%; touch-action: none; border: 1px solid #ccc");
            builder.AddElementReferenceCapture(19, r => _canvas = r);
            builder.CloseElement();
            builder.CloseElement();
        }

        public async ValueTask DisposeAsync()
        {
            if (_module != null)
            {
                await _module.DisposeAsync();
            }
        }
    }
}
