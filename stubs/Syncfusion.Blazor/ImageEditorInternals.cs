// Stand-in for the Syncfusion Blazor internals that the image editor's source copy (007) builds on: the
// component base (parameter change tracking, calls into the component's script module), the string
// localizer (no translations: callers fall back to their English texts), the drop-down button with its
// menu, a colour picker (the browser's own), and the event arguments and settings the editor passes on.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Internal;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Syncfusion.Blazor.ImageEditor")]

namespace Syncfusion.Blazor
{
    public interface ISyncfusionStringLocalizer
    {
        /// <summary>The translated text for the key, or null when there is none.</summary>
        string GetText(string key);
    }

    /// <summary>
    /// A component whose settings go to its script: NotifyPropertyChanges records each changed parameter
    /// in PropertyChanges; after the first render the script module of ScriptModules is loaded and
    /// OnAfterScriptRendered runs; InvokeMethod calls a function of that script by its dotted name.
    /// </summary>
    public abstract class SfBaseComponent : ComponentBase, IAsyncDisposable
    {
        [Inject] private IJSRuntime JS { get; set; }

        internal Dictionary<string, object> PropertyChanges { get; } = new();

        internal SfScriptModules ScriptModules { get; set; }

        internal DotNetObjectReference<SfBaseComponent> DotnetObjectReference { get; private set; }

        private IJSObjectReference _module;

        internal T NotifyPropertyChanges<T>(string name, T value, T previous)
        {
            if (!EqualityComparer<T>.Default.Equals(value, previous))
            {
                PropertyChanges[name] = value;
            }

            return value;
        }

        internal virtual Task OnAfterScriptRendered() => Task.CompletedTask;

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender && ScriptModules != SfScriptModules.None)
            {
                DotnetObjectReference = DotNetObjectReference.Create(this);
                await OnAfterScriptRendered();
            }
        }

        private async Task<IJSObjectReference> Module() =>
            _module ??= await JS.InvokeAsync<IJSObjectReference>("import", $"./_content/Syncfusion.Blazor/{ScriptModules.ToString()[2..].ToLowerInvariant()}.js");

        /// <summary>Calls the script function (named "sfBlazor.Component.function"; the module exports "function").</summary>
        internal async Task InvokeMethod(string method, params object[] args) =>
            await (await Module()).InvokeVoidAsync(method[(method.LastIndexOf('.') + 1)..], args);

        internal async Task<T> InvokeMethod<T>(string method, bool isObjectReturnType, params object[] args) =>
            await (await Module()).InvokeAsync<T>(method[(method.LastIndexOf('.') + 1)..], args);

        public virtual async ValueTask DisposeAsync()
        {
            DotnetObjectReference?.Dispose();
            if (_module != null)
            {
                await _module.DisposeAsync();
            }
        }
    }
}

namespace Syncfusion.Blazor.Internal
{
    /// <summary>The script module a component loads (wwwroot/{name without "Sf", lower case}.js).</summary>
    public enum SfScriptModules
    {
        None,
        SfImageEditor
    }
}

namespace Syncfusion.Blazor.Localization
{
    /// <summary>The localizer AddSyncfusionBlazor registers: it holds no translations.</summary>
    public class SyncfusionStringLocalizer : ISyncfusionStringLocalizer
    {
        public string GetText(string key) => null;
    }
}

namespace Syncfusion.Blazor.SplitButtons
{
    /// <summary>
    /// Empty here, unlike Syncfusion's, which carries the menu's element and items.
    /// </summary>
    public class OpenCloseMenuEventArgs
    {
    }

    public class MenuEventArgs
    {
        public DropDownMenuItem Item { get; set; }
    }

    /// <summary>A button that shows its popup content, or its menu items, below it while open.</summary>
    public class SfDropDownButton : ComponentBase
    {
        private bool _open;

        [Parameter] public string Content { get; set; }
        [Parameter] public string IconCss { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributes { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public RenderFragment PopupContent { get; set; }

        internal DropDownButtonEvents Events { get; set; }

        internal List<DropDownMenuItem> Items { get; } = new();

        public void Toggle()
        {
            _open = !_open;
            StateHasChanged();
        }

        private async Task Clicked()
        {
            Toggle();
            if (_open && Events != null)
            {
                await Events.Opened.InvokeAsync(new OpenCloseMenuEventArgs());
            }
        }

        private async Task Selected(DropDownMenuItem item)
        {
            Toggle();
            if (Events != null)
            {
                await Events.ItemSelected.InvokeAsync(new MenuEventArgs { Item = item });
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<SfDropDownButton>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "style", "position: relative; display: inline-block");
            builder.OpenElement(6, "button");
            builder.AddMultipleAttributes(7, Attributes);
            builder.AddAttribute(8, "type", "button");
            builder.AddAttribute(9, "class", CssClass);
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create(this, Clicked));
            // Without Content, the IconCss string itself shows as the button's text, whereas
            // Syncfusion's button uses it as the class of an icon element.
            builder.AddContent(11, Content ?? IconCss);
            builder.CloseElement();
            // The menu closes only on a click on the button or on an item; Syncfusion's also
            // closes when the page is clicked elsewhere.
            if (_open)
            {
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "style", "position: absolute; z-index: 10; background: #fff; border: 1px solid #ccc");
                builder.AddContent(14, PopupContent);
                foreach (var item in Items)
                {
                    builder.OpenElement(15, "div");
                    builder.AddMultipleAttributes(16, item.HtmlAttributes);
                    builder.AddAttribute(17, "id", item.Id);
                    builder.AddAttribute(18, "onclick", EventCallback.Factory.Create(this, () => Selected(item)));
                    builder.AddContent(19, item.Text);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }

    public class DropDownButtonEvents : ComponentBase
    {
        [CascadingParameter] private SfDropDownButton Button { get; set; }
        /// <summary>
        /// Only these two events exist here; Syncfusion's DropDownButtonEvents also raises events
        /// before opening and when closing.
        /// </summary>
        [Parameter] public EventCallback<OpenCloseMenuEventArgs> Opened { get; set; }
        [Parameter] public EventCallback<MenuEventArgs> ItemSelected { get; set; }

        protected override void OnInitialized() => Button.Events = this;
    }

    public class DropDownMenuItems : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class DropDownMenuItem : ComponentBase, IDisposable
    {
        [CascadingParameter] private SfDropDownButton Button { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public string Text { get; set; }
        /// <summary>
        /// Unused here: items show only their text, while Syncfusion's show this icon beside it.
        /// </summary>
        [Parameter] public string IconCss { get; set; }
        [Parameter] public Dictionary<string, object> HtmlAttributes { get; set; }

        protected override void OnInitialized() => Button.Items.Add(this);

        public void Dispose() => Button.Items.Remove(this);
    }
}

namespace Syncfusion.Blazor.Inputs
{
    public enum ColorPickerMode
    {
        Picker,
        Palette
    }

    public class ColorPickerEventArgs
    {
        public string CurrentValue { get; set; }
    }

    public class ModeSwitchEventArgs
    {
    }

    public class BeforeOpenCloseEventArgs
    {
    }

    /// <summary>The browser's colour input; a change is reported through ValueChange.</summary>
    public class SfColorPicker : ComponentBase
    {
        [Parameter] public bool Inline { get; set; }
        [Parameter] public ColorPickerMode Mode { get; set; }
        [Parameter] public bool NoColor { get; set; }
        [Parameter] public bool ShowButtons { get; set; }
        [Parameter] public bool ModeSwitcher { get; set; }
        [Parameter] public Dictionary<string, string[]> PresetColors { get; set; }
        [Parameter] public string Value { get; set; }
        [Parameter] public EventCallback<ColorPickerEventArgs> ValueChange { get; set; }
        [Parameter] public EventCallback<ModeSwitchEventArgs> OnModeSwitch { get; set; }
        [Parameter] public EventCallback<BeforeOpenCloseEventArgs> OnClose { get; set; }

        /// <summary>
        /// Only Value and ValueChange take effect here: the other settings are ignored and
        /// OnModeSwitch and OnClose are never raised, whereas Syncfusion's picker draws its palette
        /// or picker, inline or in a popup, from those settings and raises both events.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "color");
            builder.AddAttribute(2, "value", Value);
            builder.AddAttribute(3, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this,
                e => ValueChange.InvokeAsync(new ColorPickerEventArgs { CurrentValue = e.Value as string })));
            builder.CloseElement();
        }
    }
}

// Namespaces the editor's source copy imports and uses nothing from here.
namespace Syncfusion.Blazor.Inputs.Internal { internal static class ImportedByImageEditor { } }
namespace Syncfusion.Blazor.Popups.Internal { internal static class ImportedByImageEditor { } }
namespace Syncfusion.Blazor.SplitButtons.Internal { internal static class ImportedByImageEditor { } }
