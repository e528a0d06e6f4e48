/*
 * Handles the events raised by the image editor's color pickers, dropdowns, toolbars, sliders,
 * resize inputs and dialogs. Each handler updates the private fields that drive rendering and, for
 * most events, forwards the action to a JavaScript function under sfBlazor.ImageEditor through
 * InvokeMethod, usually passing dataId first. A type string passed by the caller selects which
 * dropdown, picker or frame setting a handler acts on. Dialogs follow a cycle: JavaScript calls
 * UpdateDialog to show one, OkClicked or CancelClicked records the outcome, and DialogClosed
 * reports it back to JavaScript and resets the flags for the next dialog.
 */
using Syncfusion.Blazor;
using System;
using Syncfusion.Blazor.Inputs;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.ImageEditor.Internal;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.SplitButtons;
using Syncfusion.Blazor.Navigations;
using Microsoft.JSInterop;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Syncfusion.Blazor.ImageEditor
{
    /// <summary>
    /// The Image Editor is a feature-rich JavaScript control that provides basic image editing functionalities such as cropping, panning, and zooming. It also supports advanced editing features such as the addition of annotation, shapes, and free hand drawing as well as adding effects and filters.
    /// </summary>
    /// <example>
    /// <code>
    /// &lt;SfImageEditor Width="500px" Height="500px"&gt;&lt;/SfImageEditor&gt;
    /// </code>
    /// </example>
    public partial class SfImageEditor : SfBaseComponent
    {
        /// <summary>
        /// This method triggered in event side when click outside the color picker.
        /// </summary>
        private void OnColorPickerClose(Syncfusion.Blazor.Inputs.BeforeOpenCloseEventArgs args, string type)
        {
            // The type string picks which of five color dropdown buttons to toggle, so the
            // dropdown hosting the picker follows the picker closing. A type string that matches
            // no branch toggles nothing.
            if (type == "fill-color")
            {
                fillColorDropdownButton.CustomDropdownButton.Toggle();
            }
            else if (type == "stroke-color")
            {
                strokeColorDropdownButton.CustomDropdownButton.Toggle();
            }
            else if (type == "pen-stroke")
            {
                penColorDropdownButton.CustomDropdownButton.Toggle();
            }
            else if (type == "line-stroke")
            {
                lineColorDropdownButton.CustomDropdownButton.Toggle();
            }
            else if (type == "font-color")
            {
                fontColorDropdownButton.CustomDropdownButton.Toggle();
            }
        }

        /// <summary>
        /// This method triggered in event side when color picker mode has changed.
        /// </summary>
        private void OnColorModeChange(ModeSwitchEventArgs args, string type)
        {
            // In each branch the show-button flag is true for any mode other than Palette, and the
            // mode is stored so the picker re-renders in it. The "pen-stroke" type has no branch
            // here, so its mode change is ignored.
            if (type == "font-color")
            {
                fontColorShowButton = !(args.Mode == ColorPickerMode.Palette);
                fontColorMode = args.Mode;
            }
            else if (type == "line-stroke")
            {
                lineColorShowButton = !(args.Mode == ColorPickerMode.Palette);
                lineColorMode = args.Mode;
            }
            else if (type == "fill-color")
            {
                fillColorShowButton = !(args.Mode == ColorPickerMode.Palette);
                fillColorMode = args.Mode;
                // Moving the fill picker out of Palette mode with no fill chosen yet gives it a
                // fixed RGBA hex default to start from, while an existing fill value is kept.
                if (string.IsNullOrEmpty(fillColorValue) && fillColorShowButton)
                {
                    fillColorValue = "#008000ff";
                }
            }
            else if (type == "stroke-color")
            {
                strokeColorShowButton = !(args.Mode == ColorPickerMode.Palette);
                strokeColorMode = args.Mode;
            }
        }

        /// <summary>
        /// This method triggered in event side when dropdown content open.
        /// </summary>
        private void OnDropdownOpen(Syncfusion.Blazor.SplitButtons.OpenCloseMenuEventArgs args, string type)
        {
            // Every case reassigns item. If type matches no case, this fresh item belongs to no
            // list, so marking it at the end changes nothing that is shown.
            ImageEditorDropdownItem item = new ImageEditorDropdownItem();
            switch (type)
            {
                case "main-annotation":
                    // The main annotation dropdown only clears the previous highlight; setting
                    // item to null stops the final step from marking anything.
                    item = annotationToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = null;
                    break;
                case "crop":
                    // Each case follows the same two steps: clear the first item in the list that
                    // carries HtmlAttributes, then find the item whose Text equals the stored
                    // current selection. Because only one item is ever marked at a time, clearing
                    // the first marked item is enough to keep a single highlight per list.
                    item = cropToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = cropToolbarItem.FirstOrDefault(item => item.Text == cropSelectionContent);
                    break;
                case "annotation":
                    item = annotationToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    // Annotation items are matched by IconCss rather than Text, so the highlight
                    // follows the stored annotation icon.
                    item = annotationToolbarItem.FirstOrDefault(item => item.IconCss == annotationIcon);
                    break;
                case "pen-stroke":
                    // "pen-stroke" and "shape-stroke" share shapeToolbarItem, so opening either
                    // one removes the other's highlight before marking its own item.
                    item = shapeToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = shapeToolbarItem.FirstOrDefault(item => item.Text == penStrokeContent);
                    break;
                case "font-family":
                    item = fontFamilyToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = fontFamilyToolbarItem.FirstOrDefault(item => item.Text == fontFamilyContent);
                    break;
                case "font-size":
                    item = fontSizeToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = fontSizeToolbarItem.FirstOrDefault(item => item.Text == fontSizeContent);
                    break;
                case "shape-stroke":
                    item = shapeToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = shapeToolbarItem.FirstOrDefault(item => item.Text == shapeStrokeContent);
                    break;
                case "shape-noStroke":
                    item = noBorderShapeToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = noBorderShapeToolbarItem.FirstOrDefault(item => item.Text == noShapeStrokeContent);
                    break;
                case "arrow-start":
                    // Both arrow dropdowns share arrowToolbarItem; opening the end dropdown clears
                    // the start highlight and the reverse.
                    item = arrowToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = arrowToolbarItem.FirstOrDefault(item => item.Text == arrowStartContent);
                    break;
                case "arrow-end":
                    item = arrowToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = arrowToolbarItem.FirstOrDefault(item => item.Text == arrowEndContent);
                    break;
                case "size":
                    // "size", "inset" and "offset" share frameSizeToolbarItem, so only the item
                    // matching the dropdown just opened stays highlighted.
                    item = frameSizeToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = frameSizeToolbarItem.FirstOrDefault(item => item.Text == frameSizeContent);
                    break;
                case "inset":
                    item = frameSizeToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = frameSizeToolbarItem.FirstOrDefault(item => item.Text == frameInsetContent);
                    break;
                case "offset":
                    item = frameSizeToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = frameSizeToolbarItem.FirstOrDefault(item => item.Text == frameOffsetContent);
                    break;
                case "radius":
                    item = frameRadiusToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = frameRadiusToolbarItem.FirstOrDefault(item => item.Text == frameRadiusContent);
                    break;
                case "amount":
                    item = frameAmntToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = frameAmntToolbarItem.FirstOrDefault(item => item.Text == frameAmountContent);
                    break;
                case "border":
                    item = frameBorderToolbarItem.FirstOrDefault(item => item.HtmlAttributes != null);
                    if (item != null) { item.HtmlAttributes = null; }
                    item = frameBorderToolbarItem.FirstOrDefault(item => item.Text == frameBorderContent);
                    break;
            }
            // Item is null when no entry's text matches the stored content, in which case the list
            // is left with no highlight after the clearing step.
            if (item != null)
            {
                // Each marked item gets its own new dictionary, so clearing one item later never
                // alters another item's attributes.
                item.HtmlAttributes = new Dictionary<string, object> { { "class", "e-selected" } };
            }
        }

        /// <summary>
        /// This method triggered in event side when dropdown item is selected.
        /// </summary>
        private async Task OnFrameItemSelected(Syncfusion.Blazor.SplitButtons.MenuEventArgs args, string type)
        {
            // The chosen item's text is stored as the displayed value, which OnDropdownOpen later
            // matches against to highlight that item. Types outside these six still reach the
            // JavaScript call below.
            switch (type)
            {
                case "size":
                    frameSizeContent = args.Item.Text;
                    break;
                case "inset":
                    frameInsetContent = args.Item.Text;
                    break;
                case "offset":
                    frameOffsetContent = args.Item.Text;
                    break;
                case "radius":
                    frameRadiusContent = args.Item.Text;
                    break;
                case "amount":
                    frameAmountContent = args.Item.Text;
                    break;
                case "border":
                    frameBorderContent = args.Item.Text;
                    break;
            }
            // JavaScript receives the item's Id, not its display text, together with the frame
            // setting type.
            await InvokeMethod("sfBlazor.ImageEditor.updateFrameValue", new object[] { dataId, type, args.Item.Id });
        }

        /// <summary>
        /// This method triggered in event side when color picker color is changed.
        /// </summary>
        private async Task FrameColorChanged(ColorPickerEventArgs args, string type)
        {
            // The JavaScript frame is updated before the local value is stored and the dropdown
            // toggled. The hex value is sent exactly as the picker reports it.
            await InvokeMethod("sfBlazor.ImageEditor.updateFrameColor", new object[] { dataId, imageEditor, args.CurrentValue.Hex, type });
            // Only "color" updates the frame color; every other type is treated as the gradient
            // color and toggles the gradient dropdown.
            if (type == "color")
            {
                frameColorValue = args.CurrentValue.Hex;
                frameColorDropdownButton.CustomDropdownButton.Toggle();
            }
            else
            {
                frameGradientValue = args.CurrentValue.Hex;
                frameGradientDropdownButton.CustomDropdownButton.Toggle();
            }
        }

        /// <summary>
        /// This method triggered in event side when color picker is opened.
        /// </summary>
        private async Task ShapeFillColorOpen(Syncfusion.Blazor.SplitButtons.OpenCloseMenuEventArgs args, string type)
        {
            // JavaScript is asked to seed a color only when the color for that picker is still
            // empty; any type other than "fillColor" or "gradientColor" does nothing.
            if ((string.IsNullOrEmpty(fillColorValue) && type == "fillColor") || (string.IsNullOrEmpty(frameGradientValue) && type == "gradientColor"))
            {
                // The element id is the component ID plus a suffix; for example, ID "editor1" with
                // type "fillColor" gives "editor1_shapeFillColor".
                var internalID = type == "fillColor" ? "_shapeFillColor" : "_frameGradientColor";
                await InvokeMethod("sfBlazor.ImageEditor.selFillColor", new object[] { ID + internalID , args.Element });
            }
        }

        /// <summary>
        /// This method triggered in event side when toolbar created.
        /// </summary>
        private async Task ToolbarCreated() { await InvokeMethod("sfBlazor.ImageEditor.toolbarCreated", new object[] { dataId }); }

        /// <summary>
        /// This method triggered in event side when bottom toolbar created.
        /// </summary>
        private async Task BottomToolbarCreated() { await InvokeMethod("sfBlazor.ImageEditor.bottomToolbarCreated", new object[] { dataId }); }

        /// <summary>
        /// This method triggered in event side when canvas toolbar created.
        /// </summary>
        private async Task CanvasToolbarCreated() { await InvokeMethod("sfBlazor.ImageEditor.canvasToolbarCreated", new object[] { dataId }); }

        /// <summary>
        /// This method triggered in event side when toolbar clicked.
        /// </summary>
        private async Task ToolbarClicked(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // JavaScript is notified first with the item's Id and tooltip text, and the local
            // toolbar handling runs after that call completes.
            await InvokeMethod("sfBlazor.ImageEditor.toolbarClicked", new object[] { dataId, args.Item.Id, args.Item.TooltipText });
            ProcessToolbarClick(args.Item);
        }

        /// <summary>
        /// This method triggered in event side when process the finetune item.
        /// </summary>
        private async Task ProcessFinetune(ItemModel item)
        {
            // Only these ten item ids set slider state; any other id leaves the label, value and
            // range from the previous item unchanged.
            if (item.Id == "finetune" || item.Id == "brightness" || item.Id == "contrast" || item.Id == "hue"
                || item.Id == "saturation" || item.Id == "opacity" || item.Id == "blur" ||
                item.Id == "exposure" || item.Id == "transparency" || item.Id == "crop")
            {
                if (item.Id == "finetune")
                {
                    sliderLabel = Localizer.GetText("ImageEditor_SliderLabel") ?? "Brightness";
                }
                else if (item.Id == "crop" && IsDevice) {
                    sliderLabel = Localizer.GetText("ImageEditor_StraightenTooltip") ?? "Straighten";
                }
                else if (item.Id != "crop")
                {
                    sliderLabel = item.TooltipText;
                    // Transparency is labelled with the opacity text and shares the opacity range
                    // below.
                    if (item.Id == "transparency")
                    {
                        sliderLabel = Localizer.GetText("ImageEditor_OpacityTooltip") ?? "Opacity";
                    }
                }
                // The current value comes from JavaScript before the range is chosen, so the value
                // is not clamped to the new bounds here.
                sliderValue = await InvokeMethod<int>("sfBlazor.ImageEditor.getSliderValue", sync: false, new object[] { dataId, item.Id });
                sliderId = item.Id;
                // Bounds come from FinetuneSettings only when both the settings object and that
                // entry are non-null. Otherwise brightness, contrast, saturation and exposure use
                // -100 to 100, while hue, opacity and blur use 0 to 100.
                switch (item.Id)
                {
                    case "brightness":
                    case "finetune":
                        // Brightness overwrites the tooltip text set above with the slider label,
                        // so it shows the same label as the finetune item.
                        sliderLabel = Localizer.GetText("ImageEditor_SliderLabel") ?? "Brightness";
                        // The cast to Object makes this a reference null check that bypasses any
                        // == operator the settings type might overload.
                        if ((Object)FinetuneSettings != null && FinetuneSettings.Brightness != null)
                        {
                            sliderMax = FinetuneSettings.Brightness.Max;
                            sliderMin = FinetuneSettings.Brightness.Min;
                        }
                        else
                        {
                            sliderMax = 100;
                            sliderMin = -100;
                        }
                        break;
                    case "contrast":
                        if ((Object)FinetuneSettings != null && FinetuneSettings.Contrast != null)
                        {
                            sliderMax = FinetuneSettings.Contrast.Max;
                            sliderMin = FinetuneSettings.Contrast.Min;
                        }
                        else
                        {
                            sliderMax = 100;
                            sliderMin = -100;
                        }
                        break;
                    case "hue":
                        if ((Object)FinetuneSettings != null && FinetuneSettings.Hue != null)
                        {
                            sliderMax = FinetuneSettings.Hue.Max;
                            sliderMin = FinetuneSettings.Hue.Min;
                        }
                        else
                        {
                            sliderMax = 100;
                            sliderMin = 0;
                        }
                        break;
                    case "saturation":
                        if ((Object)FinetuneSettings != null && FinetuneSettings.Saturation != null)
                        {
                            sliderMax = FinetuneSettings.Saturation.Max;
                            sliderMin = FinetuneSettings.Saturation.Min;
                        }
                        else
                        {
                            sliderMax = 100;
                            sliderMin = -100;
                        }
                        break;
                    case "opacity":
                    case "transparency":
                        if ((Object)FinetuneSettings != null && FinetuneSettings.Opacity != null)
                        {
                            sliderMax = FinetuneSettings.Opacity.Max;
                            sliderMin = FinetuneSettings.Opacity.Min;
                        }
                        else
                        {
                            sliderMax = 100;
                            sliderMin = 0;
                        }
                        break;
                    case "blur":
                        if ((Object)FinetuneSettings != null && FinetuneSettings.Blur != null)
                        {
                            sliderMax = FinetuneSettings.Blur.Max;
                            sliderMin = FinetuneSettings.Blur.Min;
                        }
                        else
                        {
                            sliderMax = 100;
                            sliderMin = 0;
                        }
                        break;
                    case "exposure":
                        if ((Object)FinetuneSettings != null && FinetuneSettings.Exposure != null)
                        {
                            sliderMax = FinetuneSettings.Exposure.Max;
                            sliderMin = FinetuneSettings.Exposure.Min;
                        }
                        else
                        {
                            sliderMax = 100;
                            sliderMin = -100;
                        }
                        break;
                    // Crop uses a fixed -45 to 45 range that no FinetuneSettings entry can change.
                    case "crop":
                        sliderMax = 45;
                        sliderMin = -45;
                        break;
                }
            }
        }

        /// <summary>
        /// This method triggered in event side when quick access toolbar item is clicked.
        /// </summary>
        private async Task QuickAccessToolbarClicked(Syncfusion.Blazor.Navigations.ClickEventArgs args)
        {
            // Slider state is prepared before JavaScript is notified, and local toolbar handling
            // runs last.
            await ProcessFinetune(args.Item);
            await InvokeMethod("sfBlazor.ImageEditor.quickAccessToolbarClicked", new object[] { dataId, args.Item.Id });
            ProcessToolbarClick(args.Item);
        }

        /// <summary>
        /// This method triggered in event side when contextual toolbar item is clicked.
        /// </summary>
        private async Task ContextualToolbarClicked(Syncfusion.Blazor.Navigations.ClickEventArgs args) { await InvokeMethod("sfBlazor.ImageEditor.contextualToolbarClicked", new object[] { dataId, args.Item.Id }); }

        /// <summary>
        /// This method triggered in event side when aspect resize value is changed.
        /// </summary>
        private async Task OnResizeValChange(KeyboardEventArgs args, string type)
        {
            // Letter keys are ignored because their codes contain "Key" (for example "KeyA"),
            // compared case-insensitively. Enter is also ignored, while any other key, such as
            // "Digit5" or "Backspace", triggers an aspect resize.
            if (args.Code.Contains("Key", StringComparison.OrdinalIgnoreCase)) { return; }
            if (args.Code != "Enter")
            {
                // The same JavaScript toolbar function is reused with the item id "aspectResize",
                // and the resize field type takes the place of the tooltip text.
                await InvokeMethod("sfBlazor.ImageEditor.toolbarClicked", new object[] { dataId, "aspectResize", type });
            }
        }

        /// <summary>
        /// This method triggered in event side when unsupported dialog cancel clicked.
        /// </summary>
        private void UnSupportedCancelClicked()
        {
            // Only hides the unsupported dialog; JavaScript is not notified of this dialog's
            // cancel.
            isUnSupportedDialogVisible = false;
        }

        /// <summary>
        /// This method triggered in event side when cancel dialog button clicked.
        /// </summary>
        private void CancelClicked()
        {
            // Hiding without setting the OK flag makes DialogClosed report a close rather than a
            // confirm.
            isDialogVisible = false;
        }

        /// <summary>
        /// This method triggered in event side when OK dialog button clicked.
        /// </summary>
        private void OkClicked()
        {
            isDialogVisible = false;
            // The flag is set before the dialog closes so that DialogClosed can tell an OK press
            // from any other way of closing.
            isDialogOkBtnClicked = true;
        }

        /// <summary>
        /// This method triggered in event side when dialog is closed.
        /// </summary>
        private async Task DialogClosed()
        {
            // The OK flag picks which outcome JavaScript receives, and both flags are reset
            // afterwards so the next dialog starts without a stale OK press.
            var type = isDialogOkBtnClicked ? "dlgBtnClick" : "dlgCloseBtnClick";
            await InvokeMethod("sfBlazor.ImageEditor.updateDialog", new object[] { dataId, type });
            isDialogVisible = false;
            isDialogOkBtnClicked = false;
        }

        /// <summary>
        /// This method is for event invoking.
        /// </summary>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateDialog(bool isConfirmDialog)
        {
            // True shows the confirm dialog and false shows the unsupported-image dialog.
            if (isConfirmDialog)
            {
                isDialogVisible = true;
            }
            else
            {
                isUnSupportedDialogVisible = true;
            }
            // This method is called from JavaScript rather than from a Blazor UI event, so a
            // re-render is requested explicitly for the dialog to appear.
            StateHasChanged();
        }
    }
}
