/*
 * Builds the toolbar and dropdown item lists for the image editor component and forwards choices
 * from menus and color pickers to script functions through InvokeMethod, always passing dataId
 * first. SetCustomToolbarItem derives the crop and annotation dropdown lists from the names in the
 * Toolbar parameter and fills in default lists when nothing matches. It also makes sure a
 * non-empty Toolbar has a Confirm item. Child settings components push their values in through
 * UpdateChildProperties. AddContextualToolbarItem builds CSS selectors for the toolbar of the
 * selected shape and appends unnamed custom items to Toolbar. Each selection handler stores the
 * chosen label for display and then calls a script function.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Syncfusion.Blazor;
using Syncfusion.Blazor.ImageEditor.Internal;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.SplitButtons;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Inputs.Internal;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.ImageEditor
{
    /// <summary>
    /// The SfImageEditor component is used for processing the images with its basic functionalities such as crop, zoom, rotate and flip, and other functionalities such as annotations, finetune, filter, frame and resize.
    /// </summary>
    /// <example>
    /// <code>
    /// <![CDATA[
    /// <SfImageEditor Height="400px" Width="100%">
    /// </SfImageEditor>
    /// ]]>
    /// </code>
    /// </example>
    public partial class SfImageEditor : SfBaseComponent
    {
        /// <summary>
        /// Element reference passed to the script's updateFillColor call in ShapeColorChanged; the
        /// other color updates pass CSS selector strings instead.
        /// </summary>
        private ElementReference imageEditor;

        /// <summary>
        /// ShapeColorChanged dereferences these five buttons and their CustomDropdownButton with
        /// the null-forgiving operator, so each must be assigned before a color change of its kind
        /// fires, or a NullReferenceException follows.
        /// </summary>
        private ImageEditorDropdownButton? fillColorDropdownButton;
        private ImageEditorDropdownButton? strokeColorDropdownButton;
        private ImageEditorDropdownButton? penColorDropdownButton;
        private ImageEditorDropdownButton? lineColorDropdownButton;
        private ImageEditorDropdownButton? fontColorDropdownButton;
        /// <summary>
        /// SetCustomToolbarItem replaces both lists on every call, so items added to them elsewhere
        /// do not survive a rebuild.
        /// </summary>
        private List<ImageEditorDropdownItem>? cropToolbarItem;
        private List<ImageEditorDropdownItem>? annotationToolbarItem;
        /// <summary>
        /// Assigned only through UpdateChildProperties under the key "FontFamilyItemsSettings".
        /// </summary>
        private List<ImageEditorDropdownItem>? fontFamilyToolbarItem;

        /// <summary>
        /// After SetCustomToolbarItem this points to the same list instance as Toolbar, so later
        /// additions to Toolbar also appear here.
        /// </summary>
        private List<ImageEditorToolbarItemModel>? toolbar;

        /// <summary>
        /// Set through UpdateChildProperties, which also calls StateHasChanged so the new templates
        /// get rendered.
        /// </summary>
        internal ImageEditorTemplates? ImageEditorTemplate;

        /// <summary>
        /// Label of the width dropdown used when OnBorderWidthSelected receives the type "noShape".
        /// </summary>
        private string? noShapeStrokeContent;
        /// <summary>
        /// Written by both OnLineSizeSelected and the non-"noShape" branch of
        /// OnBorderWidthSelected, so the two share one displayed label.
        /// </summary>
        private string? shapeStrokeContent;

        private string? penStrokeContent;

        private string? fontFamilyContent;

        private string? defaultFontFamily;

        /// <summary>
        /// Crop dropdown label and icon (see cropSelectionIcon) start on the custom selection and
        /// are replaced by OnCropSelected with the chosen item's text and icon.
        /// </summary>
        private string cropSelectionContent = "Custom";
        /// <summary>
        /// Labels for the arrow start and end dropdowns, set from the chosen item's text in
        /// OnArrowStartSelected and OnArrowEndSelected.
        /// </summary>
        private string? arrowStartContent;
        private string? arrowEndContent;      

        /// <summary>
        /// Selector list rebuilt from scratch by each AddContextualToolbarItem call; every entry
        /// begins with a dot, as in ".e-ie-toolbar-bold-btn".
        /// </summary>
        private List<string>? customToolbarItem;

        /// <summary>
        /// Passed as the first argument to every InvokeMethod call in this class.
        /// </summary>
        internal string? dataId;

        private string? ID;

        /// <summary>
        /// One hex value shared by the stroke, pen, line and font color changes in
        /// ShapeColorChanged, so it holds whichever of them was chosen last.
        /// </summary>
        private string? strokeColorValue;

       /// <summary>
       /// Hex string such as "#ff0000", written only by the "fill-color" case of ShapeColorChanged.
       /// </summary>
       private string? fillColorValue;

        /// <summary>
        /// Label of the font size dropdown, set from the chosen item's text.
        /// </summary>
        private string? fontSizeContent;

        private string cropSelectionIcon = "e-icons e-custom";

        /// <summary>
        /// Initialised with default! and dereferenced without a null check. GetText results are
        /// combined with ?? so a null lookup falls back to the English text.
        /// </summary>
        private ISyncfusionStringLocalizer Localizer { get; set; } = default!;

        /// <summary>
        /// These three settings objects are assigned only through UpdateChildProperties.
        /// </summary>
        private ImageEditorFinetuneSettings? FinetuneSettings { get; set; }

        private ImageEditorZoomSettings? ZoomSettings { get; set; }

        private ImageEditorSelectionSettings? SelectionSettings { get; set; }

        /// <summary>
        /// Used to apply single or multiple CSS class to the element.
        /// </summary>
        /// <Remarks>
        /// We can add custom style with specific CSS class of this CssClass property
        /// </Remarks>
        /// <example>
        /// CSS:
        /// <code>
        /// &lt;style>
        ///   .e-imageEditor.custom-image-editor {
        ///     background-color: blue;
        ///     color: white;
        ///   }
        ///
        ///   .e-imageEditor.custom-image-editor .e-ie-toolbar.e-ie-toolbar-main{
        ///     background-color: red;
        ///     color: white;
        ///   }
        /// &lt;/style>
        /// </code>
        /// Component Definition:
        /// <code>
        /// &lt;SfImageEditor Height="450px" Width="100%" CssClass="custom-image-editor">
        /// &lt;/SfImageEditor>
        /// </code>
        /// </example>
        [Parameter]
        public string? CssClass { get; set; }

        /// <summary>
        /// Used to configure the toolbar items in the ImageEditor.
        /// </summary>
        /// <example>
        /// <code>
        /// <![CDATA[
        /// <SfImageEditor Height="450px" Width="100%" Toolbar="@Items">
        /// </SfImageEditor>
        ///@code {
        ///  private List<ImageEditorToolbarItemModel> Items = new List<ImageEditorToolbarItemModel>()
        ///  {
        ///   new ImageEditorToolbarItemModel(){Name = "Open"},
        ///   new ImageEditorToolbarItemModel(){Name = "Zoom"},
        ///   new ImageEditorToolbarItemModel(){Name = "Crop"},
        ///   new ImageEditorToolbarItemModel(){Name = "Annotation"},
        ///   new ImageEditorToolbarItemModel(){Name = "Finetune"},
        ///   new ImageEditorToolbarItemModel(){Name = "Filter"},
        ///   new ImageEditorToolbarItemModel(){Name = "Frame"},
        ///   new ImageEditorToolbarItemModel(){Name = "Resize"},
        ///   new ImageEditorToolbarItemModel(){Name = "Confirm"},
        ///   new ImageEditorToolbarItemModel(){Name = "Reset"},
        ///   new ImageEditorToolbarItemModel(){Name = "Save"}
        ///  };
        /// }
        /// ]]>
        /// </code>
        /// </example>
        [Parameter]
        public List<ImageEditorToolbarItemModel>? Toolbar { get; set; }

        /// <summary>
        /// Used to configure the additional attributes to the ImageEditor element.
        /// </summary>
        /// <example>
        /// <code>
        /// &lt;SfImageEditor Height="450px" Width="100%" HtmlAttributes="htmlAttribute">
        /// &lt;/SfImageEditor>
        ///@code {
        ///   private Dictionary&lt;string, object> htmlAttribute = new Dictionary&lt;string, object>()
        ///   {
        ///    { "data-value", "attribute value" }
        ///   };
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public Dictionary<string, object>? HtmlAttributes { get; set; }

        /// <summary>
        /// Rebuilds cropToolbarItem and annotationToolbarItem from the names present in Toolbar,
        /// fills in Toolbar when it is null, then shares it with the toolbar field. Each check only
        /// asks whether any item has that exact Name, so duplicates add nothing extra and the
        /// output order follows these checks, not Toolbar. For example, a Toolbar naming
        /// "RatioSelection" and then "CircleSelection" yields a crop list of circle followed by the
        /// ten ratios, 11 items in all.
        /// </summary>
        private void SetCustomToolbarItem()
        {
            cropToolbarItem = new List<ImageEditorDropdownItem>();
            annotationToolbarItem = new List<ImageEditorDropdownItem>();

            // Names are compared with ==, which is ordinal and case-sensitive for strings, so
            // "customselection" does not match.
            if (Toolbar != null && Toolbar.Where(item => item.Name == "CustomSelection").FirstOrDefault() != null)
            {
                cropToolbarItem.Add(new ImageEditorDropdownItem() { ID = "custom", Text = Localizer.GetText("ImageEditor_CropCustomText") ?? "Custom", IconCss = "e-icons e-custom" });
            }
            if (Toolbar != null && Toolbar.Where(item => item.Name == "CircleSelection").FirstOrDefault() != null)
            {
                cropToolbarItem.Add(new ImageEditorDropdownItem() { ID = "circle", Text = Localizer.GetText("ImageEditor_CropCircleText") ?? "Circle", IconCss = "e-icons e-circle" });
            }
            if (Toolbar != null && Toolbar.Where(item => item.Name == "SquareSelection").FirstOrDefault() != null)
            {
                cropToolbarItem.Add(new ImageEditorDropdownItem() { ID = "square", Text = Localizer.GetText("ImageEditor_CropSquareText") ?? "Square", IconCss = "e-icons e-square" });
            }
            if (Toolbar != null && Toolbar.Where(item => item.Name == "RatioSelection").FirstOrDefault() != null)
            {
                // The ratio labels are used as they are with no localization, and each ratio and
                // its reverse get distinct icon classes.
                cropToolbarItem.Add(new ImageEditorDropdownItem() { ID = "2:3", Text = "2:3", IconCss = "e-icons e-custom-f" });
                cropToolbarItem.Add(new ImageEditorDropdownItem() { ID = "3:2", Text = "3:2", IconCss = "e-icons e-custom-a" });
                cropToolbarItem.Add(new ImageEditorDropdownItem() { ID = "3:4", Text = "3:4", IconCss = "e-icons e-custom-g" });
                cropToolbarItem.Add(new ImageEditorDropdownItem() { ID = "4:3", Text = "4:3", IconCss = "e-icons e-custom-b" });
                cropToolbarItem.Add(new ImageEditorDropdownItem() { ID = "4:5", Text = "4:5", IconCss = "e-icons e-custom-h" });
                cropToolbarItem.Add(new ImageEditorDropdownItem() { ID = "5:4", Text = "5:4", IconCss = "e-icons e-custom-c" });
                cropToolbarItem.Add(new ImageEditorDropdownItem() { ID = "5:7", Text = "5:7", IconCss = "e-icons e-custom-i" });
                cropToolbarItem.Add(new ImageEditorDropdownItem() { ID = "7:5", Text = "7:5", IconCss = "e-icons e-custom-d" });
                cropToolbarItem.Add(new ImageEditorDropdownItem() { ID = "9:16", Text = "9:16", IconCss = "e-icons e-custom-j" });
                cropToolbarItem.Add(new ImageEditorDropdownItem() { ID = "16:9", Text = "16:9", IconCss = "e-icons e-custom-e" });
            }
            // If no selection name matched, including when Toolbar is null, the crop dropdown
            // falls back to all 13 entries: custom, circle, square and the ten ratios.
            if (cropToolbarItem.Count == 0)
            {
                cropToolbarItem = new List<ImageEditorDropdownItem>() { new ImageEditorDropdownItem() { ID = "custom", Text = Localizer.GetText("ImageEditor_CropCustomText") ?? "Custom", IconCss = "e-icons e-custom" }, new ImageEditorDropdownItem() { ID = "circle", Text = Localizer.GetText("ImageEditor_CropCircleText") ?? "Circle", IconCss = "e-icons e-circle" }, new ImageEditorDropdownItem() { ID = "square", Text = Localizer.GetText("ImageEditor_CropSquareText") ?? "Square", IconCss = "e-icons e-square" }, new ImageEditorDropdownItem() { ID = "2:3", Text = "2:3", IconCss = "e-icons e-custom-f" }, new ImageEditorDropdownItem() { ID = "3:2", Text = "3:2", IconCss = "e-icons e-custom-a" }, new ImageEditorDropdownItem() { ID = "3:4", Text = "3:4", IconCss = "e-icons e-custom-g" }, new ImageEditorDropdownItem() { ID = "4:3", Text = "4:3", IconCss = "e-icons e-custom-b" }, new ImageEditorDropdownItem() { ID = "4:5", Text = "4:5", IconCss = "e-icons e-custom-h" }, new ImageEditorDropdownItem() { ID = "5:4", Text = "5:4", IconCss = "e-icons e-custom-c" }, new ImageEditorDropdownItem() { ID = "5:7", Text = "5:7", IconCss = "e-icons e-custom-i" }, new ImageEditorDropdownItem() { ID = "7:5", Text = "7:5", IconCss = "e-icons e-custom-d" }, new ImageEditorDropdownItem() { ID = "9:16", Text = "9:16", IconCss = "e-icons e-custom-j" }, new ImageEditorDropdownItem() { ID = "16:9", Text = "16:9", IconCss = "e-icons e-custom-e" } };
            }
            // The annotation list follows the same pattern as the crop list. Each recognised name
            // adds one entry, in the fixed order below.
            if (Toolbar != null && Toolbar.Where(item => item.Name == "Pen").FirstOrDefault() != null)
            {
                annotationToolbarItem.Add(new ImageEditorDropdownItem() { ID = "pen", Text = Localizer.GetText("ImageEditor_AnnotationPenText") ?? "Pen", IconCss = "e-icons e-free-pen" });
            }
            if (Toolbar != null && Toolbar.Where(item => item.Name == "Line").FirstOrDefault() != null)
            {
                annotationToolbarItem.Add(new ImageEditorDropdownItem() { ID = "line", Text = Localizer.GetText("ImageEditor_AnnotationLineText") ?? "Line", IconCss = "e-icons e-line" });
            }
            if (Toolbar != null && Toolbar.Where(item => item.Name == "Rectangle").FirstOrDefault() != null)
            {
                annotationToolbarItem.Add(new ImageEditorDropdownItem() { ID = "rectangle", Text = Localizer.GetText("ImageEditor_AnnotationRectangleText") ?? "Rectangle", IconCss = "e-icons e-rectangle" });
            }
            if (Toolbar != null && Toolbar.Where(item => item.Name == "Ellipse").FirstOrDefault() != null)
            {
                annotationToolbarItem.Add(new ImageEditorDropdownItem() { ID = "ellipse", Text = Localizer.GetText("ImageEditor_AnnotationEllipseText") ?? "Ellipse", IconCss = "e-icons e-circle" });
            }
            if (Toolbar != null && Toolbar.Where(item => item.Name == "Arrow").FirstOrDefault() != null)
            {
                annotationToolbarItem.Add(new ImageEditorDropdownItem() { ID = "arrow", Text = Localizer.GetText("ImageEditor_Arrow") ?? "Arrow", IconCss = "e-icons e-arrow-right-up" });
            }
            if (Toolbar != null && Toolbar.Where(item => item.Name == "Path").FirstOrDefault() != null)
            {
                annotationToolbarItem.Add(new ImageEditorDropdownItem() { ID = "path", Text = Localizer.GetText("ImageEditor_AnnotationPathText") ?? "Path", IconCss = "e-icons e-critical-path" });
            }
            if (Toolbar != null && Toolbar.Where(item => item.Name == "Text").FirstOrDefault() != null)
            {
                annotationToolbarItem.Add(new ImageEditorDropdownItem() { ID = "text", Text = Localizer.GetText("ImageEditor_AnnotationText") ?? "Add Text", IconCss = "e-icons e-add-text" });
            }
            if (Toolbar != null && Toolbar.Where(item => item.Name == "Image").FirstOrDefault() != null)
            {
                annotationToolbarItem.Add(new ImageEditorDropdownItem() { ID = "image", Text = Localizer.GetText("ImageEditor_AnnotationImage") ?? "Add Image", IconCss = "e-icons e-image" });
            }
            // If no annotation name matched, all eight drawing tools are offered.
            if (annotationToolbarItem.Count == 0)
            {
                annotationToolbarItem = new List<ImageEditorDropdownItem>() { new ImageEditorDropdownItem() { ID = "pen", Text = Localizer.GetText("ImageEditor_AnnotationPenText") ?? "Pen", IconCss = "e-icons e-free-pen" }, new ImageEditorDropdownItem() { ID = "line", Text = Localizer.GetText("ImageEditor_AnnotationLineText") ?? "Line", IconCss = "e-icons e-line" }, new ImageEditorDropdownItem() { ID = "rectangle", Text = Localizer.GetText("ImageEditor_AnnotationRectangleText") ?? "Rectangle", IconCss = "e-icons e-rectangle" }, new ImageEditorDropdownItem() { ID = "ellipse", Text = Localizer.GetText("ImageEditor_AnnotationEllipseText") ?? "Ellipse", IconCss = "e-icons e-circle" }, new ImageEditorDropdownItem() { ID = "arrow", Text = Localizer.GetText("ImageEditor_Arrow") ?? "Arrow", IconCss = "e-icons e-arrow-right-up" }, new ImageEditorDropdownItem() { ID = "path", Text = Localizer.GetText("ImageEditor_AnnotationPathText") ?? "Path", IconCss = "e-icons e-critical-path" }, new ImageEditorDropdownItem() { ID = "text", Text = Localizer.GetText("ImageEditor_AnnotationText") ?? "Add Text", IconCss = "e-icons e-add-text" }, new ImageEditorDropdownItem() { ID = "image", Text = Localizer.GetText("ImageEditor_AnnotationImage") ?? "Add Image", IconCss = "e-icons e-image" } };
            }
            // This runs after both dropdown lists are built, so a null Toolbar has already
            // produced the full default dropdowns. Here it is replaced with the eleven standard
            // items.
            if (Toolbar == null)
            {
                Toolbar = new List<ImageEditorToolbarItemModel>() { new ImageEditorToolbarItemModel() { Name = "Open" }, new ImageEditorToolbarItemModel() { Name = "Zoom" }, new ImageEditorToolbarItemModel() { Name = "Crop" }, new ImageEditorToolbarItemModel() { Name = "Annotation" }, new ImageEditorToolbarItemModel() { Name = "Finetune" }, new ImageEditorToolbarItemModel() { Name = "Filter" }, new ImageEditorToolbarItemModel() { Name = "Frame" }, new ImageEditorToolbarItemModel() { Name = "Resize" }, new ImageEditorToolbarItemModel() { Name = "Confirm" }, new ImageEditorToolbarItemModel() { Name = "Reset" }, new ImageEditorToolbarItemModel() { Name = "Save" } };
            }
            else if (Toolbar.Count > 0)
            {
                // Only a non-empty Toolbar gets Confirm inserted at index 0 when it is absent. An
                // empty list stays empty. The insert goes into the list instance the caller
                // supplied, so the caller's list gains the item too.
                if (Toolbar.Where(item => item.Name == "Confirm").FirstOrDefault() == null)
                {
                    Toolbar.Insert(0, new ImageEditorToolbarItemModel() { Name = "Confirm" });
                }
            }
            // Assigns the reference and does not copy the list.
            toolbar = Toolbar;
        }

        /// <summary>
        /// Maps an English stroke width label to its localized text and returns the input unchanged
        /// when the label is unknown or the lookup returns null. For example, "Medium" becomes the
        /// value of ImageEditor_ShapeStrokeMediumText, or stays "Medium" if that lookup is null.
        /// </summary>
        private string GetStrokeContent(string text)
        {
            switch (text)
            {
                case "Small":
                    // The "Small" label uses the key ImageEditor_ShapeStrokeContent, not a key
                    // ending in SmallText.
                    text = Localizer.GetText("ImageEditor_ShapeStrokeContent") ?? text;
                    break;
                case "X-Small":
                    text = Localizer.GetText("ImageEditor_ShapeStrokeXSmallText") ?? text;
                    break;
                case "Medium":
                    text = Localizer.GetText("ImageEditor_ShapeStrokeMediumText") ?? text;
                    break;
                case "Large":
                    text = Localizer.GetText("ImageEditor_ShapeStrokeLargeText") ?? text;
                    break;
                case "X-Large":
                    text = Localizer.GetText("ImageEditor_ShapeStrokeXLargeText") ?? text;
                    break;
                default:
                    break;
            }
            // Checked after the switch, whose cases never match "No outline", so this branch only
            // sees the original label.
            if (text == "No outline")
            {
                text = Localizer.GetText("ImageEditor_ShapeStrokeNoBorderText") ?? text;
            }
            return text;
        }

        /// <summary>
        /// Localizes an arrow head label in the same way as GetStrokeContent. Unrecognised labels,
        /// or ones whose lookup returns null, come back unchanged.
        /// </summary>
        private string GetArrowContent(string text)
        {
            switch (text)
            {
                case "None":
                    text = Localizer.GetText("ImageEditor_ArrowNone") ?? text;
                    break;
                case "Bar":
                    text = Localizer.GetText("ImageEditor_ArrowBar") ?? text;
                    break;
                case "Arrow":
                    // Uses the same key as the Arrow entry in the annotation dropdown.
                    text = Localizer.GetText("ImageEditor_Arrow") ?? text;
                    break;
                case "Arrow Solid":
                    text = Localizer.GetText("ImageEditor_ArrowSolid") ?? text;
                    break;
                case "Circle":
                    text = Localizer.GetText("ImageEditor_ArrowCircle") ?? text;
                    break;
                case "Circle Solid":
                    text = Localizer.GetText("ImageEditor_ArrowCircleSolid") ?? text;
                    break;
                case "Square":
                    text = Localizer.GetText("ImageEditor_ArrowSquare") ?? text;
                    break;
                case "Square Solid":
                    text = Localizer.GetText("ImageEditor_ArrowSquareSolid") ?? text;
                    break;
            }
            return text;
        }

        #region Interop
        /// <summary>
        /// Receives values from child settings components by key and casts each to its expected
        /// type. A value of the wrong type throws InvalidCastException, and an unknown key is
        /// ignored. Only the templates case calls StateHasChanged; the other cases just store the
        /// value and show up on the next render.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateChildProperties(string key, object result)
        {
            switch (key)
            {
                case "ImageEditorTemplates":
                    ImageEditorTemplate = (ImageEditorTemplates)result;
                    StateHasChanged();
                    break;
                case "FinetuneSettings": FinetuneSettings = (ImageEditorFinetuneSettings)result; break;
                case "ZoomSettings": ZoomSettings = (ImageEditorZoomSettings)result; break;
                case "SelectionSettings": SelectionSettings = (ImageEditorSelectionSettings)result; break;
                case "FontFamilyItemsSettings": fontFamilyToolbarItem = (List<ImageEditorDropdownItem>)result; break;
                // The same string sets both the displayed font family and defaultFontFamily, so
                // the default follows the most recent settings push.
                case "FontFamilyContentSettings":
                    fontFamilyContent = (string)result;
                    defaultFontFamily = (string)result;
                    break;
										
            }
        }

        /// <summary>
        /// Stores the chosen item's text and icon so the crop dropdown shows the selection, then
        /// calls the select script function with the item Id and a trailing true.
        /// </summary>
        private async Task OnCropSelected(MenuEventArgs args)
        {
            cropSelectionContent = args.Item.Text;
            cropSelectionIcon = args.Item.IconCss;
            await InvokeMethod("sfBlazor.ImageEditor.select", dataId, args.Item.Id, true);
        }

        private async Task OnAnnotationSelected(MenuEventArgs args)
        {
            // Drawing tools (path, line, rectangle, ellipse, arrow, pen) call only
            // setUpdateValues. Any other Id, such as "text" or "image", first calls setShapeValues
            // and then setUpdateValues. In every case select is called last, without the extra
            // flag that OnCropSelected passes.
            if (args.Item.Id == "path" || args.Item.Id == "line" || args.Item.Id == "rectangle" || args.Item.Id == "ellipse" || args.Item.Id == "arrow" || args.Item.Id == "pen")
            {
                await InvokeMethod("sfBlazor.ImageEditor.setUpdateValues", dataId, args.Item.Id);
            }
            else
            {
               await InvokeMethod("sfBlazor.ImageEditor.setShapeValues", dataId);
               await InvokeMethod("sfBlazor.ImageEditor.setUpdateValues", dataId, args.Item.Id);
            }
            await InvokeMethod("sfBlazor.ImageEditor.select", dataId, args.Item.Id);
        }

        /// <summary>
        /// Builds customToolbarItem as the CSS selectors of the contextual toolbar for one shape.
        /// Named built-in items map to fixed selectors, and unnamed items get a generated class and
        /// are appended to Toolbar. For example, with shape "rectangle" and items [FillColor,
        /// unnamed, unnamed with CssClass "my"], the result is .e-ie-toolbar-annotation,
        /// .e-ie-toolbar-main-separator, .e-ie-toolbar-e-shape-fill-color, .e-ie-ct-rectangle1,
        /// .mye-ie-ct-rectangle2.
        /// </summary>
        private void AddContextualToolbarItem(string shape, List<ImageEditorToolbarItemModel> item)
        {
            // Numbers only the unnamed items. Named items never advance it, so suffixes run 1, 2,
            // 3 over custom items alone.
            int count = 1;
            // The image toolbar starts with an empty list. All other shapes begin with the
            // annotation selector and a separator.
            if (shape == "image")
            {
                customToolbarItem = new List<string>();
            }
            else
            {
                customToolbarItem = new List<string>() { ".e-ie-toolbar-annotation", ".e-ie-toolbar-main-separator" };
            }
            foreach (ImageEditorToolbarItemModel x in item)
            {
                if (x.Name != null)
                {
                    // Hidden or disabled named items add no selector. This check sits inside the
                    // named branch, so unnamed items are always processed whatever their Visible
                    // or Disabled values.
                    if (x.Visible == false || x.Disabled == true) { continue; }
                    switch (x.Name)
                    {
                        case "FontFamily":
                            customToolbarItem.Add(".e-ie-toolbar-e-font-family"); break;
                        case "FontSize":
                            customToolbarItem.Add(".e-ie-toolbar-e-font-size"); break;
                        case "FontColor":
                            customToolbarItem.Add(".e-ie-toolbar-e-font-color"); break;
                        case "Bold":
                            customToolbarItem.Add(".e-ie-toolbar-bold-btn"); break;
                        case "Italic":
                            customToolbarItem.Add(".e-ie-toolbar-italic-btn"); break;
                        case "Duplicate":
                            customToolbarItem.Add(".e-ie-toolbar-main-clone-btn"); break;
                        case "Remove":
                            customToolbarItem.Add(".e-ie-toolbar-main-delete-btn"); break;
                        case "Text":
                            customToolbarItem.Add(".e-ie-toolbar-main-editText-btn"); break;
                        case "FillColor":
                            customToolbarItem.Add(".e-ie-toolbar-e-shape-fill-color"); break;
                        case "StrokeColor":
                            // The stroke color selector depends on the shape: path, line and arrow
                            // share the line control, pen has its own, and every other shape gets
                            // the shape control. StrokeWidth below follows the same split.
                            if (shape == "path" || shape == "line" || shape == "arrow")
                            {
                                customToolbarItem.Add(".e-ie-toolbar-e-line-color");
                            }
                            else if (shape == "pen")
                            {
                                customToolbarItem.Add(".e-ie-toolbar-e-pen-color");
                            }
                            else
                            {
                                customToolbarItem.Add(".e-ie-toolbar-e-shape-color");
                            }
                            break;
                        case "StrokeWidth":
                            if (shape == "path" || shape == "line" || shape == "arrow")
                            {
                                customToolbarItem.Add(".e-ie-toolbar-e-line-size");
                            }
                            else if (shape == "pen")
                            {
                                customToolbarItem.Add(".e-ie-toolbar-e-pen-size");
                            }
                            else
                            {
                                customToolbarItem.Add(".e-ie-toolbar-e-shape-size");
                            }
                            break;
                        case "Start":
                            customToolbarItem.Add(".e-ie-toolbar-e-arrow-start");
                            break;
                        case "End":
                            customToolbarItem.Add(".e-ie-toolbar-e-arrow-end");
                            break;
                        case "RotateLeft":
                            customToolbarItem.Add(".e-ie-toolbar-rotateLeft-btn"); break;
                        case "RotateRight":
                            customToolbarItem.Add(".e-ie-toolbar-rotateRight-btn"); break;
                        case "HorizontalFlip":
                            customToolbarItem.Add(".e-ie-toolbar-main-horizontalFlip-btn"); break;
                        case "VerticalFlip":
                            // VerticalFlip and Transparency each add a separator selector after
                            // their own, so the separator appears only when that item is present.
                            customToolbarItem.Add(".e-ie-toolbar-main-verticalFlip-btn");
                            customToolbarItem.Add(".e-ie-toolbar-main-image-separator");
                            break;
                        case "Transparency":
                            customToolbarItem.Add(".e-ie-toolbar-main-transparency-btn");
                            customToolbarItem.Add(".e-ie-toolbar-main-separator");
                            break;
                        default:
                            break;
                    }
                }

                else
                {
                    // Gives an unnamed item the class "e-ie-ct-" + shape + count, appended
                    // directly to any existing CssClass. The EndsWith check leaves a class that
                    // already carries this suffix untouched, so repeated calls do not stack it.
                    // For example, "my" becomes "mye-ie-ct-rectangle2" once and then stays so.
                    x.CssClass = string.IsNullOrEmpty(x.CssClass) ? "e-ie-ct-" + shape + count.ToString() : (x.CssClass.EndsWith("e-ie-ct-" + shape + count.ToString(), StringComparison.Ordinal) ? x.CssClass : x.CssClass + "e-ie-ct-" + shape + count.ToString());
                    customToolbarItem.Add("." + x.CssClass);
                    bool isCssClassAlreayAdded = false;
                    // Toolbar is dereferenced with ! here, so it must be non-null;
                    // SetCustomToolbarItem guarantees that once it has run.
                    foreach (ImageEditorToolbarItemModel item1 in Toolbar!)
                    {
                        if (item1.CssClass == x.CssClass)
                        {
                            isCssClassAlreayAdded = true;
                            break;
                        }
                    }
                    // Adds a copy only when no Toolbar item already has this CssClass, so calling
                    // again for the same shape does not duplicate it. Name is not set on the copy,
                    // so it stays an unnamed item.
                    if (!isCssClassAlreayAdded)
                    {
                        Toolbar!.Add(new ImageEditorToolbarItemModel() { CssClass = x.CssClass, Id = x.Id, HtmlAttributes = (Dictionary<string, object>)x.HtmlAttributes, Disabled = x.Disabled, Type = x.Type, Width = x.Width, TooltipText = x.TooltipText, Text = x.Text, Align = x.Align, PrefixIcon = x.PrefixIcon, SuffixIcon = x.SuffixIcon, ShowTextOn = x.ShowTextOn, ShowAlwaysInPopup = x.ShowAlwaysInPopup, Overflow = x.Overflow, TabIndex = x.TabIndex });
                    }
                    count++;
                }
            }
        }

        /// <summary>
        /// Converts a shape identifier to ShapeType. Any string not listed, including "line" and
        /// "image", falls through to ShapeType.Line.
        /// </summary>
        private ShapeType GetShapeType(string shape)
        {
            ShapeType type;
            switch (shape)
            {
                case "rectangle":
                    type = ShapeType.Rectangle;
                    break;
                case "arrow":
                    type = ShapeType.Arrow;
                    break;
                case "ellipse":
                    type = ShapeType.Ellipse;
                    break;
                case "path":
                    type = ShapeType.Path;
                    break;
                case "text":
                    type = ShapeType.Text;
                    break;
                case "pen":
                    type = ShapeType.FreehandDraw;
                    break;
                default:
                    type = ShapeType.Line;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Passes the chosen item's Text, not its Id, to the save script function.
        /// </summary>
        private async Task OnSaveSelected(MenuEventArgs args)
        {
            await InvokeMethod("sfBlazor.ImageEditor.save", dataId, args.Item.Text);
        }

        /// <summary>
        /// Shows the item text in the dropdown but sends the item Id to the script.
        /// </summary>
        private async Task OnFontFamilySelected(MenuEventArgs args)
        {
            fontFamilyContent = args.Item.Text;
            await InvokeMethod("sfBlazor.ImageEditor.updateFontFamily", dataId, args.Item.Id);
        }

        /// <summary>
        /// Unlike the other size handlers, this one sends the item Text rather than its Id.
        /// </summary>
        private async Task OnFontSizeSelected(MenuEventArgs args)
        {
            fontSizeContent = args.Item.Text;
            await InvokeMethod("sfBlazor.ImageEditor.updateFontSize", dataId, args.Item.Text);
        }

        /// <summary>
        /// Pen width has its own label field and script function, separate from the shape and line
        /// widths.
        /// </summary>
        private async Task OnPenSizeSelected(MenuEventArgs args)
        {
            penStrokeContent = args.Item.Text;
            await InvokeMethod("sfBlazor.ImageEditor.updatePenStrokeWidth", dataId, args.Item.Id);
        }

        /// <summary>
        /// Shares shapeStrokeContent and the updateStrokeWidth call with OnBorderWidthSelected.
        /// </summary>
        private async Task OnLineSizeSelected(MenuEventArgs args)
        {
            shapeStrokeContent = args.Item.Text;
            await InvokeMethod("sfBlazor.ImageEditor.updateStrokeWidth", dataId, args.Item.Id);
        }

        /// <summary>
        /// Only the exact type "noShape" updates noShapeStrokeContent. Any other value updates
        /// shapeStrokeContent. Both paths send the item Id to updateStrokeWidth.
        /// </summary>
        private async Task OnBorderWidthSelected(MenuEventArgs args, string type)
        {
            if(type=="noShape")
            {
                noShapeStrokeContent = args.Item.Text;
            }
            else
            {
               shapeStrokeContent = args.Item.Text;
            }
            await InvokeMethod("sfBlazor.ImageEditor.updateStrokeWidth", dataId, args.Item.Id);
        }

        /// <summary>
        /// Start and end arrow heads call the same script function and differ only in the
        /// "startArrow" or "endArrow" argument.
        /// </summary>
        private async Task OnArrowStartSelected(MenuEventArgs args)
        {
            arrowStartContent = args.Item.Text;
            await InvokeMethod("sfBlazor.ImageEditor.updateArrow", dataId, "startArrow", args.Item.Id);
        }

        private async Task OnArrowEndSelected(MenuEventArgs args)
        {
            arrowEndContent = args.Item.Text;
            await InvokeMethod("sfBlazor.ImageEditor.updateArrow", dataId, "endArrow", args.Item.Id);
        }

        /// <summary>
        /// Converts the picker's Rgba string to a number array and then to a hex string. It then
        /// calls the script function for the given type and stores the hex. An unrecognised type
        /// does nothing after the conversion.
        /// </summary>
        private async Task ShapeColorChanged(ColorPickerEventArgs args, string type)
        {
            double[] valuesOfArray = Utils.ConvertRgbToNumberArray(args.CurrentValue.Rgba);
            string Hex = Utils.RgbToHex(valuesOfArray); // for convert rgb to hex value
            switch (type)
            {
                case "fill-color":
                    // Each case awaits the script update before storing the value and toggling its
                    // dropdown, so if the call throws, the stored color and the popup stay
                    // unchanged.
                    await InvokeMethod("sfBlazor.ImageEditor.updateFillColor", dataId, imageEditor, Hex);
                    fillColorValue = Hex;
                    fillColorDropdownButton!.CustomDropdownButton!.Toggle();
                    break;
                case "stroke-color":
                    await InvokeMethod("sfBlazor.ImageEditor.updateStrokeColor", dataId, ".e-ie-toolbar-e-shape-color", Hex);
                    strokeColorValue = Hex;
                    strokeColorDropdownButton!.CustomDropdownButton!.Toggle();
                    break;
                case "pen-stroke":
                    await InvokeMethod("sfBlazor.ImageEditor.updatePenStrokeColor", dataId, ".e-ie-toolbar-e-pen-color", Hex);
                    strokeColorValue = Hex;
                    penColorDropdownButton!.CustomDropdownButton!.Toggle();
                    break;
                case "line-stroke":
                    await InvokeMethod("sfBlazor.ImageEditor.updateStrokeColor", dataId, ".e-ie-toolbar-e-line-color", Hex);
                    strokeColorValue = Hex;
                    lineColorDropdownButton!.CustomDropdownButton!.Toggle();
                    break;
                case "font-color":
                    await InvokeMethod("sfBlazor.ImageEditor.updateFontColor", dataId, ".e-ie-toolbar-e-font-color", Hex);
                    strokeColorValue = Hex;
                    fontColorDropdownButton!.CustomDropdownButton!.Toggle();
                    break;
            }
        }
        #endregion Interop
    }
}
