/*
 * Keeps the image editor's public parameters in private shadow fields, builds the localized
 * dropdown item lists, and pushes state to the JavaScript side through sfBlazor.ImageEditor calls
 * keyed by dataId. OnInitializedAsync seeds the shadow fields, the attribute dictionaries and the
 * overlay class. OnAfterScriptRendered then packs the settings into attributes, calls initialize,
 * and stores the returned flag in IsDevice. On each later parameter set, OnParametersSetAsync
 * compares every parameter with its shadow copy and forwards only the changed ones to
 * onPropertyChanged. A Toolbar change is handled last: the custom items are rebuilt and the script
 * is notified after a pause.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.ImageEditor.Internal;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.ImageEditor
{
    /// <summary>
    /// An ImageEditor control can help to transform an image by editing.
    /// </summary>
    public partial class SfImageEditor : SfBaseComponent
    {
        /// <summary>
        /// Handed to the script initializer together with DotnetObjectReference, so the script side
        /// can reach the component's event delegates.
        /// </summary>
        internal ImageEditorEvents Delegates;
        /// <summary>
        /// Reference to the rendered root element, passed to initialize; it is only valid after the
        /// first render, which is why initialization waits for OnAfterScriptRendered.
        /// </summary>
        private ElementReference imageEditor;
        /// <summary>
        /// Holds the boolean that initialize returns; a true value triggers one extra render.
        /// </summary>
        private bool IsDevice = false;
        private ImageEditorDropdownButton? fillColorDropdownButton;
        private ImageEditorDropdownButton? strokeColorDropdownButton;
        private ImageEditorDropdownButton? penColorDropdownButton;
        private ImageEditorDropdownButton? lineColorDropdownButton;
        private ImageEditorDropdownButton? fontColorDropdownButton;
        private ImageEditorDropdownButton? frameColorDropdownButton;
        private ImageEditorDropdownButton? frameGradientDropdownButton;
        private List<ImageEditorDropdownItem>? cropToolbarItem;
        private List<ImageEditorDropdownItem>? annotationToolbarItem;
        /// <summary>
        /// The lists from shapeToolbarItem onward are filled once in OnInitializedAsync, with text
        /// from Localizer where a key exists, so a culture switch after initialization does not
        /// change them.
        /// </summary>
        private List<ImageEditorDropdownItem>? shapeToolbarItem;
        private List<ImageEditorDropdownItem>? noBorderShapeToolbarItem;
        private List<ImageEditorDropdownItem>? fontFamilyToolbarItem;
        private List<ImageEditorDropdownItem>? fontSizeToolbarItem;
        private List<ImageEditorDropdownItem>? saveToolbarItem;
        private List<ImageEditorDropdownItem>? arrowToolbarItem;
        private List<ImageEditorDropdownItem>? frameSizeToolbarItem;
        private List<ImageEditorDropdownItem>? frameRadiusToolbarItem;
        private List<ImageEditorDropdownItem>? frameAmntToolbarItem;
        private List<ImageEditorDropdownItem>? frameBorderToolbarItem;

        private string? sliderId;
        /// <summary>
        /// Shadow copies of the public parameters; NotifyPropertyChanges compares each parameter
        /// with its copy, so unchanged values are never resent to the script.
        /// </summary>
        private string? cssClass;
        private bool enabled;
        private string? height;
        private Theme theme;
        private string? width;
        private bool allowUndoRedo;
        private bool isReadOnly;
        private bool showQuickAccessToolbar;
        private List<ImageEditorToolbarItemModel>? toolbar;

        /// <summary>
        /// Template option is used to customize the default appearance of the quick access toolbar items.
        /// </summary>
        internal ImageEditorTemplates ImageEditorTemplate = new();

        /// <summary>
        /// Both stroke labels start as the localized X-Small text and are passed through
        /// GetStrokeContent on every parameter set.
        /// </summary>
        private string? noShapeStrokeContent;
        private string? shapeStrokeContent;
        private string? penStrokeContent;
        private string? fontFamilyContent;
        /// <summary>
        /// Copied from fontFamilyContent ("Arial") during initialization and sent to the script as
        /// defaultFontFamily.
        /// </summary>
        private string? defaultFontFamily;
        private string? sliderLabel;
        private string? cropSelectionContent;
        /// <summary>
        /// Starts equal to cropSelectionContent, both holding the localized "Custom" label.
        /// </summary>
        private string? previousCropSelectionContent;
        private string? annotationIcon;
        private string? arrowStartContent;
        private string? arrowEndContent;
        private List<string>? customToolbarItem;

        private bool fontColorShowButton = false;
        private bool lineColorShowButton = false;
        private bool fillColorShowButton = false;
        private bool strokeColorShowButton = false;
        private bool isDialogVisible = false;
        private bool isDialogOkBtnClicked = false;
        private bool isFilterBtnClicked = false;
        private bool isUnSupportedDialogVisible = false;
        /// <summary>
        /// Default quick access items built in OnInitializedAsync: two flips, Clone, Delete and
        /// EditText.
        /// </summary>
        private List<ImageEditorToolbarItemModel>? QuickAccessToolbar;

        /// <summary>
        /// Each GetText call below falls back through ?? to a fixed English string when the
        /// localizer returns null.
        /// </summary>
        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }

        /// <summary>
        /// These settings objects are created with the component, so the attributes sent to
        /// initialize never carry a null for them.
        /// </summary>
        private ImageEditorFinetuneSettings FinetuneSettings { get; set; } = new();
        private ImageEditorZoomSettings ZoomSettings { get; set; } = new();
        private ImageEditorSelectionSettings SelectionSettings { get; set; } = new();

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // The stroke labels are refreshed before the parameter comparisons, on every parameter
            // set and not only when something changed.
            this.shapeStrokeContent = GetStrokeContent(this.shapeStrokeContent);
            this.noShapeStrokeContent = GetStrokeContent(this.noShapeStrokeContent);
            // The returned value becomes the new shadow copy, and a change is recorded in
            // PropertyChanges under the nameof key, which the switch below matches by the same
            // strings.
            this.cssClass = NotifyPropertyChanges<string>(nameof(CssClass), CssClass, this.cssClass);

            this.enabled = NotifyPropertyChanges<bool>(nameof(Enabled), Enabled, this.enabled);

            this.height = NotifyPropertyChanges<string>(nameof(Height), Height, this.height);

            this.theme = NotifyPropertyChanges<Theme>(nameof(Theme), Theme, this.theme);

            this.width = NotifyPropertyChanges<string>(nameof(Width), Width, this.width);

            this.allowUndoRedo = NotifyPropertyChanges<bool>(nameof(AllowUndoRedo), AllowUndoRedo, this.allowUndoRedo);

            this.isReadOnly = NotifyPropertyChanges<bool>(nameof(IsReadOnly), IsReadOnly, this.isReadOnly);

            this.toolbar = NotifyPropertyChanges<List<ImageEditorToolbarItemModel>?>(nameof(Toolbar), Toolbar, this.toolbar);
            // Changed names are collected here, so the Toolbar check can run after the loop and
            // its entry is not removed from PropertyChanges while Keys is being enumerated.
            List<string> keys = new List<string>();
            this.showQuickAccessToolbar = NotifyPropertyChanges<bool>(nameof(ShowQuickAccessToolbar), ShowQuickAccessToolbar, this.showQuickAccessToolbar);
            // Nothing is sent to the script when no parameter differs from its shadow copy, for
            // example on the first pass right after initialization.
            if (this.PropertyChanges.Count > 0)
            {
                foreach (string key in this.PropertyChanges.Keys)
                {
                    keys.Add(key);
                    // Each case forwards one changed value under the script's property name;
                    // Toolbar has no case because it needs the extra handling after the loop.
                    switch (key)
                    {
                        case "CssClass":
                            await InvokeMethod("sfBlazor.ImageEditor.onPropertyChanged", dataId, "cssClass", CssClass);
                            break;
                        case "Enabled":
                            // Disabled example: Enabled false gives "e-image-editor e-control
                            // e-overlay" with filter opacity(0.5). This case ignores IsReadOnly,
                            // and the IsReadOnly case ignores Enabled, so when both change,
                            // whichever case runs later sets mainCls.
                            mainCls = Enabled ? "e-image-editor e-control" : "e-image-editor e-control e-overlay";
                            mainDivOpacity = Enabled ? "none" : "opacity(0.5)";
                            await InvokeMethod("sfBlazor.ImageEditor.onPropertyChanged", this.dataId, "disabled", Enabled);
                            break;
                        case "Height":
                            await InvokeMethod("sfBlazor.ImageEditor.onPropertyChanged", this.dataId, "height", Height);
                            break;
                        case "Theme":
                            // Theme is sent as its enum member name string, not its numeric value.
                            await InvokeMethod("sfBlazor.ImageEditor.onPropertyChanged", this.dataId, "theme", Theme.ToString());
                            break;
                        case "Width":
                            await InvokeMethod("sfBlazor.ImageEditor.onPropertyChanged", this.dataId, "width", Width);
                            break;
                        case "AllowUndoRedo":
                            await InvokeMethod("sfBlazor.ImageEditor.onPropertyChanged", this.dataId, "allowUndoRedo", AllowUndoRedo);
                            break;
                        case "IsReadOnly":
                            // Read-only adds the overlay class but leaves mainDivOpacity
                            // untouched, so a read-only but enabled editor keeps opacity "none".
                            mainCls = IsReadOnly ? "e-image-editor e-control e-overlay" : "e-image-editor e-control";
                            await InvokeMethod("sfBlazor.ImageEditor.onPropertyChanged", this.dataId, "isReadOnly", IsReadOnly);
                            break;
                        case "ShowQuickAccessToolbar":
                            await InvokeMethod("sfBlazor.ImageEditor.onPropertyChanged", this.dataId, "showQuickAccessToolbar", ShowQuickAccessToolbar);
                            break;
                    }
                }
                // Toolbar is handled only after every other changed key has been forwarded.
                if (keys.IndexOf("Toolbar") > -1)
                {
                    // Rebuilds the custom item names from the new Toolbar, then drops the Toolbar
                    // entry from PropertyChanges while leaving the other entries in place.
                    this.SetCustomToolbarItem();
                    this.PropertyChanges.Remove("Toolbar");
                    // The script is notified only after a 100 ms pause, and receives just the
                    // property name "toolbar" with no value.
                    await Task.Delay(100);
                    await InvokeMethod("sfBlazor.ImageEditor.onPropertyChanged", this.dataId, "toolbar");
                }
            }
        }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            // A null HtmlAttributes is replaced with an empty dictionary, so the Add below has a
            // target.
            if (HtmlAttributes == null)
            {
                HtmlAttributes = new Dictionary<string, object>();
            }

            // The toolbar dictionaries reuse dataId with a suffix; for a dataId of "x" they get
            // "x_main-toolbar", "x_bottom-toolbar" and "x_canvas-toolbar". The null-forgiving
            // operators require those dictionaries to exist before this runs.
            HtmlAttributes.Add("dataId", dataId);
            toolbarAttributes!.Add("dataId", dataId + "_main-toolbar");
            bottomToolbarAttributes!.Add("dataId", dataId + "_bottom-toolbar");
            canvasToolbarAttributes!.Add("dataId", dataId + "_canvas-toolbar");
            sliderLabel = Localizer.GetText("ImageEditor_SliderLabel") ?? "Brightness";
            // Both stroke labels begin with the same X-Small text that is also item "1" in
            // shapeToolbarItem.
            this.noShapeStrokeContent = this.shapeStrokeContent = Localizer.GetText("ImageEditor_ShapeStrokeXSmallText") ?? "X-Small";
            penStrokeContent = Localizer.GetText("ImageEditor_ShapeStrokeSmallText") ?? "Small";
            fontFamilyContent = "Arial";
            arrowStartContent = Localizer.GetText("ImageEditor_ArrowStartContent") ?? "None";
            arrowEndContent = Localizer.GetText("ImageEditor_ArrowEndContent") ?? "Arrow Solid";
            // The current and previous crop selection labels start out identical.
            this.previousCropSelectionContent = this.cropSelectionContent = Localizer.GetText("ImageEditor_CropCustomText") ?? "Custom";
            // Custom toolbar items are computed here and computed again whenever Toolbar changes.
            this.SetCustomToolbarItem();
            // IDs are positions as strings. The no-border list below puts "No outline" at ID "1"
            // and shifts the others by one, so "Small" is ID "2" here but "3" there.
            shapeToolbarItem = new List<ImageEditorDropdownItem>() {
                    new ImageEditorDropdownItem() { ID = "1", Text = Localizer.GetText("ImageEditor_ShapeStrokeXSmallText") ?? "X-Small" },
                    new ImageEditorDropdownItem() { ID = "2", Text = Localizer.GetText("ImageEditor_ShapeStrokeSmallText") ?? "Small" },
                    new ImageEditorDropdownItem() { ID = "3", Text = Localizer.GetText("ImageEditor_ShapeStrokeMediumText") ?? "Medium" },
                    new ImageEditorDropdownItem() { ID = "4", Text = Localizer.GetText("ImageEditor_ShapeStrokeLargeText") ?? "Large" },
                    new ImageEditorDropdownItem() { ID = "5", Text = Localizer.GetText("ImageEditor_ShapeStrokeXLargeText") ?? "X-Large" }
            };
            noBorderShapeToolbarItem = new List<ImageEditorDropdownItem>() {
                    new ImageEditorDropdownItem() { ID = "1", Text = Localizer.GetText("ImageEditor_ShapeStrokeNoBorderText") ?? "No outline" },
                    new ImageEditorDropdownItem() { ID = "2", Text = Localizer.GetText("ImageEditor_ShapeStrokeXSmallText") ?? "X-Small" },
                    new ImageEditorDropdownItem() { ID = "3", Text = Localizer.GetText("ImageEditor_ShapeStrokeSmallText") ?? "Small" },
                    new ImageEditorDropdownItem() { ID = "4", Text = Localizer.GetText("ImageEditor_ShapeStrokeMediumText") ?? "Medium" },
                    new ImageEditorDropdownItem() { ID = "5", Text = Localizer.GetText("ImageEditor_ShapeStrokeLargeText") ?? "Large" },
                    new ImageEditorDropdownItem() { ID = "6", Text = Localizer.GetText("ImageEditor_ShapeStrokeXLargeText") ?? "X-Large" }
            };
            fontFamilyToolbarItem = new List<ImageEditorDropdownItem>() {
                    new ImageEditorDropdownItem() { ID = "arial", Text = "Arial" },
                    new ImageEditorDropdownItem() { ID = "calibri", Text = "Calibri" },
                    new ImageEditorDropdownItem() { ID = "georgia", Text = "Georgia" },
                    new ImageEditorDropdownItem() { ID = "roboto", Text = "Roboto" },
                    new ImageEditorDropdownItem() { ID = "tahamo", Text = "Tahoma" }
            };
            // Sizes 1 to 10, each item with the same string as both ID and text.
            fontSizeToolbarItem = new List<ImageEditorDropdownItem>() {
                    new ImageEditorDropdownItem() { ID = "1", Text = "1" },
                    new ImageEditorDropdownItem() { ID = "2", Text = "2" },
                    new ImageEditorDropdownItem() { ID = "3", Text = "3" },
                    new ImageEditorDropdownItem() { ID = "4", Text = "4" },
                    new ImageEditorDropdownItem() { ID = "5", Text = "5" },
                    new ImageEditorDropdownItem() { ID = "6", Text = "6" },
                    new ImageEditorDropdownItem() { ID = "7", Text = "7" },
                    new ImageEditorDropdownItem() { ID = "8", Text = "8" },
                    new ImageEditorDropdownItem() { ID = "9", Text = "9" },
                    new ImageEditorDropdownItem() { ID = "10", Text = "10" }
            };
            // IDs are the bare percentage numbers and the texts add the "%" sign; the radius list
            // below also offers 0.
            frameSizeToolbarItem = new List<ImageEditorDropdownItem>() {
                    new ImageEditorDropdownItem() { ID = "20", Text = "20%" },
                    new ImageEditorDropdownItem() { ID = "40", Text = "40%" },
                    new ImageEditorDropdownItem() { ID = "60", Text = "60%" },
                    new ImageEditorDropdownItem() { ID = "80", Text = "80%" },
                    new ImageEditorDropdownItem() { ID = "100", Text = "100%" }
            };
            frameRadiusToolbarItem = new List<ImageEditorDropdownItem>() {
                    new ImageEditorDropdownItem() { ID = "0", Text = "0%" },
                    new ImageEditorDropdownItem() { ID = "20", Text = "20%" },
                    new ImageEditorDropdownItem() { ID = "40", Text = "40%" },
                    new ImageEditorDropdownItem() { ID = "60", Text = "60%" },
                    new ImageEditorDropdownItem() { ID = "80", Text = "80%" },
                    new ImageEditorDropdownItem() { ID = "100", Text = "100%" }
            };
            frameAmntToolbarItem = new List<ImageEditorDropdownItem>() {
                    new ImageEditorDropdownItem() { ID = "1", Text = "1" },
                    new ImageEditorDropdownItem() { ID = "2", Text = "2" },
                    new ImageEditorDropdownItem() { ID = "3", Text = "3" },
                    new ImageEditorDropdownItem() { ID = "4", Text = "4" },
                    new ImageEditorDropdownItem() { ID = "5", Text = "5" }
            };
            // IDs stay fixed lowercase style names while the displayed texts are localized.
            frameBorderToolbarItem = new List<ImageEditorDropdownItem>() {
                    new ImageEditorDropdownItem() { ID = "solid", Text = Localizer.GetText("ImageEditor_FrameBorderSolid") ?? "Solid" },
                    new ImageEditorDropdownItem() { ID = "dashed", Text = Localizer.GetText("ImageEditor_FrameBorderDashed") ?? "Dashed" },
                    new ImageEditorDropdownItem() { ID = "dotted", Text = Localizer.GetText("ImageEditor_FrameBorderDotted") ?? "Dotted" }
            };
            // Save formats carry only Text, so they can be told apart only by "PNG", "JPEG" or
            // "SVG".
            saveToolbarItem = new List<ImageEditorDropdownItem>()
            {
                new ImageEditorDropdownItem { Text = "PNG" },
                new ImageEditorDropdownItem { Text = "JPEG" },
                new ImageEditorDropdownItem { Text = "SVG" }
            };
            // Eight arrow-head styles with IDs "1" to "8"; the initial end label "Arrow Solid"
            // matches ID "4" and the start label "None" matches ID "1".
            arrowToolbarItem = new List<ImageEditorDropdownItem>() {
                    new ImageEditorDropdownItem() { ID = "1", Text = Localizer.GetText("ImageEditor_ArrowNone") ?? "None" },
                    new ImageEditorDropdownItem() { ID = "2", Text = Localizer.GetText("ImageEditor_ArrowBar") ?? "Bar" },
                    new ImageEditorDropdownItem() { ID = "3", Text = Localizer.GetText("ImageEditor_Arrow") ?? "Arrow" },
                    new ImageEditorDropdownItem() { ID = "4", Text = Localizer.GetText("ImageEditor_ArrowSolid") ?? "Arrow Solid" },
                    new ImageEditorDropdownItem() { ID = "5", Text = Localizer.GetText("ImageEditor_ArrowCircle") ?? "Circle" },
                    new ImageEditorDropdownItem() { ID = "6", Text = Localizer.GetText("ImageEditor_ArrowCircleSolid") ?? "Circle Solid" },
                    new ImageEditorDropdownItem() { ID = "7", Text = Localizer.GetText("ImageEditor_ArrowSquare") ?? "Square" },
                    new ImageEditorDropdownItem() { ID = "8", Text = Localizer.GetText("ImageEditor_ArrowSquareSolid") ?? "Square Solid" }
            };
            QuickAccessToolbar = new List<ImageEditorToolbarItemModel>()
            {
                new ImageEditorToolbarItemModel { Name = "HorizontalFlip" },
                new ImageEditorToolbarItemModel { Name = "VerticalFlip" },
                new ImageEditorToolbarItemModel { Name = "Clone" },
                new ImageEditorToolbarItemModel { Name = "Delete" },
                new ImageEditorToolbarItemModel { Name = "EditText" },
            };
            // Script modules are assigned before base.OnInitializedAsync, which runs last in this
            // method.
            ScriptModules = SfScriptModules.SfImageEditor;
            // An "id" passed through HtmlAttributes overrides ID, converted with ToString.
            if (HtmlAttributes.TryGetValue("id", out var value))
            {
                this.ID = value.ToString()!;
            }

            // Shadow copies are seeded from the current parameters, so the first
            // OnParametersSetAsync, which follows initialization, finds no differences and sends
            // nothing.
            this.cssClass = CssClass;
            this.enabled = Enabled;
            this.height = Height;
            this.theme = Theme;
            this.width = Width;
            this.allowUndoRedo = AllowUndoRedo;
            this.isReadOnly = IsReadOnly;
            this.showQuickAccessToolbar = ShowQuickAccessToolbar;
            this.defaultFontFamily = fontFamilyContent;
            // Example: Enabled true with IsReadOnly true adds " e-overlay" to mainCls, while the
            // opacity below stays "none" because it depends only on Enabled.
            if (!Enabled || IsReadOnly)
            {
                mainCls = mainCls + " e-overlay";
            }

            this.mainDivOpacity = Enabled ? "none" : "opacity(0.5)";
            await base.OnInitializedAsync();
        }

        /// <inheritdoc/>
        internal override async Task OnAfterScriptRendered()
        {
            // The dictionary is created only when null; entries are added with Add, so none of the
            // keys below may already be present.
            if (this.attributes == null)
            {
                this.attributes = new Dictionary<string, object>();
            }

            // An explicit id from HtmlAttributes wins; otherwise the component's ID is sent.
            if (HtmlAttributes != null && HtmlAttributes.TryGetValue("id", out var value))
            {
                this.attributes.Add("id", value);
            }
            else
            {
                this.attributes.Add("id", this.ID);
            }
            this.attributes.Add("disabled", this.Enabled);
            this.attributes.Add("isReadOnly", this.IsReadOnly);
            this.attributes.Add("cssClass", this.CssClass!);
            this.attributes.Add("height", this.Height);
            this.attributes.Add("theme", this.Theme.ToString());
            this.attributes.Add("width", this.Width);
            this.attributes.Add("allowUndoRedo", this.AllowUndoRedo);
            this.attributes.Add("showQuickAccessToolbar", ShowQuickAccessToolbar);
            // The settings objects are passed as objects, not as copied fields, for JS interop
            // serialization.
            this.attributes.Add("zoomSettings", this.ZoomSettings);
            this.attributes.Add("selectionSettings", this.SelectionSettings);
            this.attributes.Add("finetuneSettings", this.FinetuneSettings);
            this.attributes.Add("defaultFontFamily", this.defaultFontFamily!);
            // Only the fixed string "QuickAccessToolbarTemplate" is sent, as a marker that a
            // template exists, never the template itself.
            if (this.ImageEditorTemplate != null && this.ImageEditorTemplate.QuickAccessToolbarTemplate != null)
            {
                this.attributes.Add("quickAccessToolbarTemplate", "QuickAccessToolbarTemplate");
            }
            // Sends the element reference, all attributes, Delegates and DotnetObjectReference in
            // one initialize call, and stores the returned boolean in IsDevice.
            this.IsDevice = await InvokeMethod<bool>("sfBlazor.ImageEditor.initialize", false, dataId, this.imageEditor, this.attributes, Delegates, DotnetObjectReference);
            // Re-renders only when the flag is true, so markup that depends on IsDevice is
            // refreshed; otherwise no extra render happens.
            if (this.IsDevice)
            {
                StateHasChanged();
            }
        }
    }
}
