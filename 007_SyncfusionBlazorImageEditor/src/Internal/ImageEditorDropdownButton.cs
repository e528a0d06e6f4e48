using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.SplitButtons;
using System.Collections.Generic;
using System.ComponentModel;

namespace Syncfusion.Blazor.ImageEditor.Internal
{
    /// <summary>
    /// Represents the ImageEditor DropdownButton component.
    /// </summary>
    public class ImageEditorDropdownButton : ComponentBase
    {
        /// <summary>
        /// Represents the reference of the <see cref="SfDropDownButton"/> component.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal SfDropDownButton CustomDropdownButton;

        /// <summary>
        /// Specifies the mode of the ColorPicker.
        /// </summary>
        [Parameter] 
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ColorPickerMode ColorPickerMode { get; set; } = ColorPickerMode.Picker;

        /// <summary>
        /// Specifies the ID of the element.
        /// </summary>
        [Parameter] 
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ID { get; set; }

        /// <summary>
        /// The text content to be displayed on the button. 
        /// </summary>
        [Parameter] 
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Content { get; set; }

        /// <summary>
        /// Defines single/multiple classes (separated by space) used to specify an icon for the button.
        /// </summary>
        [Parameter] 
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string IconCss { get; set; }

        /// <summary>
        /// Defines single/multiple classes (separated by space) used to customize the appearance of the button.
        /// </summary>
        [Parameter] 
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string CssClass { get; set; }

        /// <summary>
        /// Specifies whether the DropdownButton shows a color picker instead of menu items.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsColorPicker { get; set; }

        /// <summary>
        /// Specifies the Value for the color Picker.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Value { get; set; }

        /// <summary>
        /// Specifies the NoColor for the ColorPicker.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool NoColor { get; set; }

        /// <summary>
        /// Specifies the ModeSwitcher for the ColorPicker.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ModeSwitcher { get; set; }

        /// <summary>
        /// Specifies the ShowButtons for the ColorPicker.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowButtons { get; set; } = false;

        /// <summary>
        /// Specifies the Colors.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Dictionary<string, string[]> CustomColors { get; set; }

        /// <summary>
        /// Specifies the MenuItems for the DropdownButton.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<ImageEditorDropdownItem> Items { get; set; }

        /// <summary>
        /// Specifies the DropdownOpenEvent event for the DropdownButton.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public EventCallback<OpenCloseMenuEventArgs> DropdownButtonOpenEvent { get; set; }

        /// <summary>
        /// Specifies the SelectedEvent event for the DropdownButton.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public EventCallback<MenuEventArgs> SelectedEvent { get; set; }

        /// <summary>
        /// Specifies the ColorPickerOpenEvent event for the Colorpicker.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public EventCallback<OpenCloseMenuEventArgs> ColorPickerOpenEvent { get; set; }

        /// <summary>
        /// Specifies the ValueChangeEvent event for the color picker.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public EventCallback<ColorPickerEventArgs> ValueChangeEvent { get; set; }

        /// <summary>
        /// Specifies the OnModeSwitch event for the color picker.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public EventCallback<ModeSwitchEventArgs> OnModeSwitch { get; set; }

        /// <summary>
        /// Specifies the ColorPicker closing event.
        /// </summary>
        [Parameter]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public EventCallback<BeforeOpenCloseEventArgs> OnColorPickerClose { get; set; }

        /// <summary>
        /// The buildRenderTree method creates a component and render it based on control properties.
        /// </summary>
        /// <param name="__builder">The __builder.</param>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Two separate trees are built depending on this flag. Flipping it between renders
            // swaps the whole button, so the child components and any state they hold are rebuilt.
            if (IsColorPicker)
            {
                // Sequence numbers 0 to 19 belong to this branch and 20 onward to the other.
                // Keeping them distinct and fixed lets the renderer diff each branch without
                // mixing frames. New parameters need new numbers, not reused ones.
                __builder.OpenComponent<SfDropDownButton>(0);
                __builder.AddComponentParameter(1, "IconCss", IconCss);
                __builder.AddComponentParameter(2, "CssClass", CssClass);
                // Only the color-picker branch sets an id on the button. The menu branch passes no
                // ID, so ID has no effect when IsColorPicker is false.
                __builder.AddComponentParameter(3, "id", ID);
                // The events component is nested as child content so the button picks it up as its
                // event hooks. Here only Opened is wired, since a color picker has no menu item to
                // select.
                __builder.AddAttribute(4, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<DropDownButtonEvents>(5);
                    childBuilder.AddComponentParameter(6, "Opened", ColorPickerOpenEvent);
                    childBuilder.CloseComponent();
                }));
                // The color picker sits inside the button's popup, so it is created when the popup
                // content renders rather than alongside the button.
                __builder.AddAttribute(7, "PopupContent", (RenderFragment)(popupBuilder =>
                {
                    popupBuilder.OpenComponent<SfColorPicker>(8);
                    // Inline keeps the picker rendered directly in the popup instead of opening a
                    // second popup of its own.
                    popupBuilder.AddComponentParameter(9, "Inline", true);
                    popupBuilder.AddComponentParameter(10, "Mode", ColorPickerMode);
                    popupBuilder.AddComponentParameter(11, "NoColor", NoColor);
                    popupBuilder.AddComponentParameter(12, "ShowButtons", ShowButtons);
                    popupBuilder.AddComponentParameter(13, "ModeSwitcher", ModeSwitcher);
                    // PresetColors receives the dictionary as is. A null dictionary is handed on
                    // unchanged and left to the color picker to handle.
                    popupBuilder.AddComponentParameter(14, "PresetColors", CustomColors);
                    popupBuilder.AddComponentParameter(15, "Value", Value);
                    popupBuilder.AddComponentParameter(16, "ValueChange", ValueChangeEvent);
                    popupBuilder.AddComponentParameter(17, "OnModeSwitch", OnModeSwitch);
                    popupBuilder.AddComponentParameter(18, "OnClose", OnColorPickerClose);
                    popupBuilder.CloseComponent();
                }));
                // The reference is captured only in this branch. After a menu-style render,
                // CustomDropdownButton keeps whatever it held before, or null if this branch never
                // rendered.
                __builder.AddComponentReferenceCapture(19, reference => CustomDropdownButton = (SfDropDownButton)reference);
                __builder.CloseComponent();
            }
            else
            {
                __builder.OpenComponent<SfDropDownButton>(20);
                __builder.AddComponentParameter(21, "Content", Content);
                __builder.AddComponentParameter(22, "IconCss", IconCss);
                __builder.AddComponentParameter(23, "CssClass", CssClass);
                __builder.AddAttribute(24, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.OpenComponent<DropDownButtonEvents>(25);
                    childBuilder.AddComponentParameter(26, "Opened", DropdownButtonOpenEvent);
                    childBuilder.AddComponentParameter(27, "ItemSelected", SelectedEvent);
                    childBuilder.CloseComponent();
                    // This markup is only whitespace between the two child components and has no
                    // visual role.
                    childBuilder.AddMarkupContent(28, "\r\n        ");
                    childBuilder.OpenComponent<DropDownMenuItems>(29);
                    childBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(itemsBuilder =>
                    {
                        // Items is enumerated without a null check, so it must be set whenever
                        // IsColorPicker is false, or rendering throws. An empty list renders a
                        // button with no menu entries.
                        foreach (var item in Items)
                        {
                            // Every item reuses sequence numbers 31 to 35 inside the loop. No @key
                            // is set, so the items are matched by position. Reordering the list
                            // updates entries in place rather than moving them.
                            itemsBuilder.OpenComponent<DropDownMenuItem>(31);
                            itemsBuilder.AddComponentParameter(32, "Id", item.ID);
                            itemsBuilder.AddComponentParameter(33, "Text", item.Text);
                            itemsBuilder.AddComponentParameter(34, "IconCss", item.IconCss);
                            // HtmlAttributes is passed per item as given. A null value reaches the
                            // menu item unchanged.
                            itemsBuilder.AddComponentParameter(35, "HtmlAttributes", item.HtmlAttributes);
                            itemsBuilder.CloseComponent();
                        }
                    }));
                    childBuilder.CloseComponent();
                }));
                __builder.CloseComponent();
            }
        }
    }
}
