// Stand-in for the part of Syncfusion's image editor that the source copy lacks (its parameters and state,
// its markup, Open and Save, its events component), written from the copy's and 043's calls: the image on a
// canvas, drawn on freehand with the pointer (the "Annotation" tool, on by default), "Reset" back to the
// opened image (the script's toolbarClicked), and the toolbar's items passed to the copy's ToolbarClicked,
// which reports them through ImageEditorEvents.ToolbarItemClicked. GetImageDataAsync gives the drawing as
// PNG. The other built-in tools (zoom, crop, filters, frames, resize) are not drawn.
// It completes the copy's partial class SfImageEditor, so 007's project compiles it (this project leaves it out).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.ImageEditor
{
    public class ImageEditorEvents : ComponentBase
    {
        [CascadingParameter] private SfImageEditor Parent { get; set; }
        [Parameter] public EventCallback<ClickEventArgs> ToolbarItemClicked { get; set; }
        [Parameter] public EventCallback ToolbarCreated { get; set; }
        [Parameter] public EventCallback<ZoomEventArgs> Zooming { get; set; }
        [Parameter] public EventCallback<ZoomedEventArgs> Zoomed { get; set; }

        protected override void OnInitialized()
        {
            if (Parent != null)
            {
                Parent.Delegates = this;
            }
        }
    }

    public partial class SfImageEditor
    {
        internal string dataId = "sf-image-editor-" + Guid.NewGuid().ToString("N");
        private string ID;
        private ElementReference _canvas;
        private Dictionary<string, object> attributes;
        private readonly Dictionary<string, object> toolbarAttributes = new();
        private readonly Dictionary<string, object> bottomToolbarAttributes = new();
        private readonly Dictionary<string, object> canvasToolbarAttributes = new();
        private string mainCls = "e-image-editor e-control";
        private string mainDivOpacity;
        private string frameSizeContent, frameInsetContent, frameOffsetContent, frameRadiusContent, frameAmountContent;
        private string frameColorValue, frameGradientValue, frameBorderContent;
        private string strokeColorValue, fillColorValue, fontSizeContent;
        private string cropSelectionIcon = "e-icons e-custom", previousCropSelectionIcon = "e-icons e-custom";
        private double sliderValue = 1;
        private ColorPickerMode fontColorMode, lineColorMode, fillColorMode, strokeColorMode;

        [Parameter] public string Height { get; set; } = "100%";
        [Parameter] public string Width { get; set; } = "100%";
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public Theme Theme { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public bool IsReadOnly { get; set; }
        [Parameter] public bool AllowUndoRedo { get; set; } = true;
        [Parameter] public bool ShowQuickAccessToolbar { get; set; } = true;
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }
        [Parameter] public List<ImageEditorToolbarItemModel> Toolbar { get; set; } = new();
        [Parameter] public RenderFragment ChildContent { get; set; }

        /// <summary>Opens the image at the address (a URL or data URL) on the canvas.</summary>
        public Task OpenAsync(string url) => InvokeMethod("sfBlazor.ImageEditor.open", _canvas, url);

        /// <summary>The image with its drawing, as PNG bytes.</summary>
        public Task<byte[]> GetImageDataAsync() => InvokeMethod<byte[]>("sfBlazor.ImageEditor.getImageData", false, _canvas);

        /// <summary>The toolbar's items by id: a built-in tool's id is its name, starting in lower case.</summary>
        private void SetCustomToolbarItem()
        {
            foreach (var item in Toolbar.Where(i => i.Id == null && !string.IsNullOrEmpty(i.Name)))
            {
                item.Id = char.ToLowerInvariant(item.Name[0]) + item.Name[1..];
            }

            customToolbarItem = Toolbar.Select(i => i.Id).ToList();
        }

        private string GetStrokeContent(string text) => text;

        /// <summary>Fine-tune tools are not drawn: nothing to set up.</summary>
        private Task ProcessFinetune(ItemModel item) => Task.CompletedTask;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfImageEditor>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.OpenElement(4, "div");
            builder.AddMultipleAttributes(5, HtmlAttributes);
            builder.AddAttribute(6, "id", dataId);
            builder.AddAttribute(7, "class", mainCls);
            builder.AddAttribute(8, "style", $"display: flex; flex-direction: column; height: {Height}; width: {Width}; filter: {mainDivOpacity}");
            builder.AddElementReferenceCapture(9, r => imageEditor = r);
            builder.OpenElement(10, "div");
            builder.AddMultipleAttributes(11, toolbarAttributes);
            builder.AddAttribute(12, "class", "e-toolbar");
            builder.AddAttribute(13, "style", "display: flex; gap: 4px; justify-content: center; padding: 4px");
            foreach (var item in Toolbar.Where(i => string.IsNullOrEmpty(i.Name) || i.Name is "Annotation" or "Reset"))
            {
                builder.OpenElement(14, "button");
                builder.AddAttribute(15, "type", "button");
                builder.AddAttribute(16, "id", item.Id);
                builder.AddAttribute(17, "title", item.TooltipText ?? item.Name);
                builder.AddAttribute(18, "onclick", EventCallback.Factory.Create(this, () => ToolbarClicked(new ClickEventArgs { Item = item })));
                builder.AddContent(19, item.Text ?? item.TooltipText ?? item.Name);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.OpenElement(20, "canvas");
            builder.AddAttribute(21, "style", "flex: 1; min-height: 0; max-width: 100%; touch-action: none; border: 1px solid #ccc");
            builder.AddElementReferenceCapture(22, r => _canvas = r);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
