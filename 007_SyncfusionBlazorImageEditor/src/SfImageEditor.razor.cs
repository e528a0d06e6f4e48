using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.SplitButtons;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Buttons;
using System.Drawing;
using Microsoft.JSInterop;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Syncfusion.Blazor.Popups.Internal;
using Syncfusion.Blazor.SplitButtons.Internal;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Localization;
using Syncfusion.Blazor.Notifications;
using System.Linq;
using Syncfusion.Blazor.Inputs.Internal;
using Microsoft.AspNetCore.Components.Rendering;
using System.ComponentModel;
using System.Text.Json;

namespace Syncfusion.Blazor.ImageEditor
{
    public partial class SfImageEditor: SfBaseComponent {
        /// <summary>
        /// Raises ToolbarItemClicked before any built-in handling, then routes the clicked item id
        /// to frame, finetune, quick-access or general toolbar handling and keeps crop and
        /// annotation UI state in step with ok, cancel and reset.
        /// </summary>
        private async Task ToolbarClicked(ClickEventArgs args) {
            var action = args.Item.Id;
            // The delegate is awaited first, so a handler sees the click before the script side
            // reacts to it.
            if (this.Delegates?.ToolbarItemClicked.HasDelegate == true) {
                await this.Delegates.ToolbarItemClicked.InvokeAsync(args);
            }
            // Ids listed here, ids containing "e-toolbar-item" and input-driven resize ids are
            // handled elsewhere; none of the frame, finetune, quick-access or reset handling below
            // runs for them, though the ToolbarItemClicked delegate above has already fired.
            if (
                action != "resizeWidth" && action != "resizeHeight" && action != "resizeWidthInput" && action != "resizeHeightInput" &&
                !action.Contains("e-toolbar-item", System.StringComparison.OrdinalIgnoreCase) &&
                action != "load" &&
                action != "zoomin" &&
                action != "zoomout" &&
                action != "cropselection" && action != "fontcolor" && action != "straighten") {
                if (action == "frame") {
                    // Frame fields are read back from the script side so the frame panel shows the
                    // values currently applied rather than the defaults.
                    var frameSettings = await InvokeMethod<ImageFrameSettings>("sfBlazor.ImageEditor.getFrameSettings", false, this.dataId);
                    // The "en-US" culture keeps the decimal separator fixed whatever the current
                    // UI culture is; Size 20 gives "20%".
                    this.frameSizeContent = frameSettings.Size.ToString(CultureInfo.CreateSpecificCulture("en-US")) + "%";
                    // Inset, Offset and BorderRadius are nullable; when one is null the text is
                    // just "%", because string concatenation treats a null operand as empty.
                    this.frameInsetContent = frameSettings.Inset?.ToString(CultureInfo.CreateSpecificCulture("en-US")) + "%";
                    this.frameOffsetContent = frameSettings.Offset?.ToString(CultureInfo.CreateSpecificCulture("en-US")) + "%";
                    this.frameRadiusContent = frameSettings.BorderRadius?.ToString(CultureInfo.CreateSpecificCulture("en-US")) + "%";
                    // LineCount is a plain count, so no "%" is appended; a null LineCount leaves
                    // this null.
                    this.frameAmountContent = frameSettings.LineCount?.ToString(CultureInfo.CreateSpecificCulture("en-US"));
                    this.frameColorValue = frameSettings.Color;
                    this.frameGradientValue = frameSettings.GradientColor;
                    // A null FrameLineStyle gives an empty string here, so no case matches and the
                    // border text keeps its previous value.
                    switch (frameSettings.FrameLineStyle.ToString()) {
                        case "Solid":
                            // The literal is the fallback when the localizer returns null for the
                            // key.
                            this.frameBorderContent = this.Localizer.GetText("ImageEditor_FrameBorderSolid") ?? "Solid";
                            break;
                        case "Dashed":
                            this.frameBorderContent = this.Localizer.GetText("ImageEditor_FrameBorderDashed") ?? "Dashed";
                            break;
                        case "Dotted":
                            this.frameBorderContent = this.Localizer.GetText("ImageEditor_FrameBorderDotted") ?? "Dotted";
                            break;
                    }
                }
                // Any other id containing "frame", case-insensitively (for example "frameInset"),
                // selects a specific frame type and starts from fixed defaults instead of the
                // values read back above; only "frameInset" uses a 60% offset.
                if (action != "frame" && action.Contains("frame", System.StringComparison.OrdinalIgnoreCase)) {
                    this.frameSizeContent = "20%";
                    this.frameInsetContent = "20%";
                    this.frameOffsetContent = (action == "frameInset") ? "60%" : "20%";
                    this.frameRadiusContent = "0%";
                    this.frameAmountContent = "1";
                }
                // Finetune processing runs for every action that passes the filter above, before
                // the action is sent to the script side.
                await ProcessFinetune(args.Item);
                // These quick-access actions go through a separate script entry point and never
                // reach the general toolbarClicked call.
                if (action == "clone" || action == "delete" || action == "editText" || action == "horizontalFlip" || action == "verticalFlip" || action == "rotateLeft" ||
                    action == "rotateRight") {
                    await InvokeMethod("sfBlazor.ImageEditor.quickAccessToolbarClicked", this.dataId, action);
                } else {
                    // "annotation" reaches toolbarClicked only when the previous click was
                    // "filter"; finetune-related ids never do, so their handling stays with
                    // ProcessFinetune.
                    if ((this.isFilterBtnClicked && action == "annotation") ||
                        (action != "annotation" && action != "finetune" && action != "brightness" && action != "contrast" && action != "hue" && action != "saturation" && action != "opacity" && action != "blur" && action != "exposure" && action != "transparency")) {
                        await InvokeMethod("sfBlazor.ImageEditor.toolbarClicked", this.dataId, action);
                    }
                }
                // Records only whether this click was "filter"; the next click reads it and then
                // overwrites it.
                this.isFilterBtnClicked = (action == "filter") ? true : false;
                // On "ok" the current crop selection becomes the value that a later "cancel"
                // restores.
                if (action == "ok") {
                    this.previousCropSelectionContent = this.cropSelectionContent;
                    this.previousCropSelectionIcon = this.cropSelectionIcon;
                }
                if (action == "ok" || action == "cancel" || action == "reset") {
                    if (action == "cancel") {
                        // Cancel rolls the crop label and icon back to what was saved at the last
                        // "ok".
                        this.cropSelectionContent = this.previousCropSelectionContent;
                        this.cropSelectionIcon = this.previousCropSelectionIcon;
                    }
                    if (action == "reset") {
                        // Reset returns annotation, text, slider and crop UI to defaults; the
                        // literals match those used when the localizer has no entry.
                        this.frameBorderContent  = this.Localizer.GetText("ImageEditor_FrameBorderSolid") ?? "Solid";
                        this.strokeColorValue = "#fff";
                        this.fillColorValue = "";
                        // Chained assignment gives both stroke labels the same localized "X-Small"
                        // text.
                        this.shapeStrokeContent = this.noShapeStrokeContent = this.Localizer.GetText("ImageEditor_ShapeStrokeXSmallText") ?? "X-Small";
                        this.penStrokeContent = this.Localizer.GetText("ImageEditor_ShapeStrokeSmallText") ?? "Small";
                        this.arrowStartContent = this.Localizer.GetText("ImageEditor_ArrowStartContent") ?? "None";
                        this.arrowEndContent = this.Localizer.GetText("ImageEditor_ArrowEndContent") ?? "Arrow Solid";
                        this.fontFamilyContent = this.defaultFontFamily;
                        this.fontSizeContent = "3";
                        this.sliderValue = 1;
                        this.sliderLabel = this.Localizer.GetText("ImageEditor_SliderLabel") ?? "Brightness";
                        this.cropSelectionContent = this.Localizer.GetText("ImageEditor_CropCustomText") ?? "Custom";
                        this.cropSelectionIcon = "e-icons e-custom";
                        this.annotationIcon = "";
                        // Hides the extra color-picker buttons and switches every picker back to
                        // palette mode together so they stay consistent.
                        this.fontColorShowButton = this.lineColorShowButton = this.fillColorShowButton = this.strokeColorShowButton = false;
                        this.fontColorMode = this.lineColorMode = this.fillColorMode = this.strokeColorMode = ColorPickerMode.Palette;
                    }
                }
            }
        }
        /// <summary>
        /// The ToolbarCreated delegate runs before the script side is notified that the toolbar
        /// exists.
        /// </summary>
        async Task ToolbarCreated()
        {
            if (this.Delegates?.ToolbarCreated.HasDelegate == true) {
                await this.Delegates.ToolbarCreated.InvokeAsync();
            }
            await InvokeMethod("sfBlazor.ImageEditor.toolbarCreated", this.dataId);
        }
        /// <summary>
        /// Raises Zooming for "OnZoom" or Zoomed for "Zoomed"; any other action raises nothing. The
        /// same args instance is always returned, so changes made by a Zooming handler reach the
        /// caller.
        /// </summary>
        private async Task<ZoomEventArgs> InvokeDelegates(string action, ZoomEventArgs args, ZoomedEventArgs? zoomedArgs = null)
        {
            // Zooming is checked first; because of the else, a single call raises at most one of
            // the two events.
            if (this.Delegates?.Zooming.HasDelegate == true && action == "OnZoom")
            {
                await this.Delegates.Zooming.InvokeAsync(args);
            }
            else if (this.Delegates?.Zoomed.HasDelegate == true && action == "Zoomed")
            {
                // zoomedArgs defaults to null, so callers passing "Zoomed" are expected to supply
                // it.
                await this.Delegates.Zoomed.InvokeAsync(zoomedArgs);
            }
            return args;
        }
    }

    /// <summary>
    /// Represents the ToolbarItems type properites
    /// </summary>
    public class ImageEditorToolbarItemModel: ItemModel
    {
        /// <summary>
        /// Defines the name
        /// </summary>
        public string? Name { get; set; } = null;
    }
    /// <summary>
    /// Represents the ImageFinetuneValue class
    /// </summary>
    public class ImageFinetuneValue{
        /// <summary>
        /// Defines the min value
        /// </summary>
        public int Min { get; set; }
        /// <summary>
        /// Defines the max value
        /// </summary>
        public int Max {get; set; }
        /// <summary>
        /// Defines the default value
        /// </summary>
        public int DefaultValue {get; set; }
    }
    /// <summary>
    /// Represents the ImageDimension class
    /// </summary>
    public class ImageDimension
    {
        /// <summary>
        /// Represents the x type property
        /// </summary>
        public double? X { get; set; } = null;
        /// <summary>
        /// Represents the y type property
        /// </summary>
        public double? Y { get; set; } = null;
        /// <summary>
        /// Represents the width type property
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// Represents the height type property
        /// </summary>
        public double Height { get; set; }
    }
    /// <summary>
    /// Represents the ImageEditorPoint class
    /// </summary>
    public class ImageEditorPoint
    {
        /// <summary>
        /// Represents the x type property
        /// </summary>
        public double X { get; set; }
        /// <summary>
        /// Represents the y type property
        /// </summary>
        public double Y { get; set; }
    }
    /// <summary>
    /// Represents the ShapeSettings class
    /// </summary>
    public class ShapeSettings
    {
        /// <summary>
        /// Represents the id type property
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// Represents the type property
        /// </summary>
        public ShapeType Type { get; set; }
        /// <summary>
        /// Represents the startX property
        /// </summary>
        public double StartX { get; set; }
        /// <summary>
        /// Represents the startY property
        /// </summary>
        public double StartY { get; set; }
        /// <summary>
        /// Represents the width property
        /// </summary>
        public double? Width { get; set; } = null;
        /// <summary>
        /// Represents the height property
        /// </summary>
        public double? Height { get; set; } = null;
        /// <summary>
        /// Represents the strokeWidth property
        /// </summary>
        public int? StrokeWidth { get; set; } = null;
        /// <summary>
        /// Represents the radius property
        /// </summary>
        public double? Radius { get; set; } = null;
        /// <summary>
        /// Represents the length property
        /// </summary>
        public double? Length { get; set; } = null;
        /// <summary>
        /// Represents the fontSize property
        /// </summary>
        public double? FontSize { get; set; } = null;
        /// <summary>
        /// Represents the degree property
        /// </summary>
        public double? Degree { get; set; } = null;
        /// <summary>
        /// Represents the opacity property
        /// </summary>
        public double? Opacity { get; set; } = null;
        /// <summary>
        /// Represents the radiusX property
        /// </summary>
        public double? RadiusX { get; set; } = null;
        /// <summary>
        /// Represents the radiusY property
        /// </summary>
        public double? RadiusY { get; set; } = null;
        /// <summary>
        /// Represents the endX property
        /// </summary>
        public double? EndX { get; set; } = null;
        /// <summary>
        /// Represents the endY property
        /// </summary>
        public double? EndY { get; set; } = null;
        /// <summary>
        /// Represents the arrowHead property
        /// </summary>
        public ImageEditorArrowHeadType? ArrowHead { get; set; } = null;
        /// <summary>
        /// Represents the arrowTail property
        /// </summary>
        public ImageEditorArrowHeadType? ArrowTail { get; set; } = null;
        /// <summary>
        /// Represents the strokeColor property
        /// </summary>
        public string? StrokeColor { get; set; } = "";
        /// <summary>
        /// Represents the fillColor property
        /// </summary>
        public string? FillColor { get; set; } = "";
        /// <summary>
        /// Represents the text property
        /// </summary>
        public string? Text { get; set; } = "";
        /// <summary>
        /// Represents the fontFamily property
        /// </summary>
        public string? FontFamily { get; set; } = "";
        /// <summary>
        /// Represents the fontStyle property
        /// </summary>
        public string[]? FontStyle { get; set; } = Array.Empty<string>();
        /// <summary>
        /// Represents the color property
        /// </summary>
        public string? Color { get; set; } = "";
        /// <summary>
        /// Represents the points property
        /// </summary>
        public ImageEditorPoint[]? Points { get; set; } = Array.Empty<ImageEditorPoint>();
        /// <summary>
        /// Represents the imageData property
        /// </summary>
        public string? ImageData { get; set; } = "";
    }
    /// <summary>
    /// Represents the CropSelectionSettings class
    /// </summary>
    public class CropSelectionSettings
    {
        /// <summary>
        /// Represents the type property
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Represents the startX property
        /// </summary>
        public double StartX { get; set; }
        /// <summary>
        /// Represents the startY property
        /// </summary>
        public double StartY { get; set; }
        /// <summary>
        /// Represents the width property
        /// </summary>
        public double? Width { get; set; } = null;
        /// <summary>
        /// Represents the height property
        /// </summary>
        public double? Height { get; set; } = null;
    }
    /// <summary>
    /// Represents the ImageFrameSettings class
    /// </summary>
    public class ImageFrameSettings
    {
        /// <summary>
        /// Represents the type property
        /// </summary>
        public FrameType Type { get; set; }
        /// <summary>
        /// Represents the size property
        /// </summary>
        public int Size { get; set; }
        /// <summary>
        /// Represents the inset property
        /// </summary>
        public int? Inset { get; set; } = null;
        /// <summary>
        /// Represents the offset property
        /// </summary>
        public int? Offset { get; set; } = null;
        /// <summary>
        /// Represents the borderRadius property
        /// </summary>
        public int? BorderRadius { get; set; } = null;
        /// <summary>
        /// Represents the lineCount property
        /// </summary>
        public int? LineCount { get; set; } = null;
        /// <summary>
        /// Represents the color property
        /// </summary>
        public string? Color { get; set; } = "#fff";
        /// <summary>
        /// Represents the gradientColor property
        /// </summary>
        public string? GradientColor { get; set; } = "";
        /// <summary>
        /// Represents the frameLineStyle property
        /// </summary>
        public FrameLineStyle? FrameLineStyle { get; set; } = Syncfusion.Blazor.ImageEditor.FrameLineStyle.Solid;
    }

    /// <summary>
    /// Represents the ImageEditorDropDownItemModel class
    /// </summary>
    public class ImageEditorDropDownItemModel
    {
        /// <summary>
        /// Represents the value property
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Represents the text content property
        /// </summary>
        public string Text { get; set; }
    }
}
