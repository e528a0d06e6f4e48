/*
 * Provides a list-selection search box whose layout depends on the window breakpoint. At Xs it
 * renders a collapsible text field with a close adornment, plus a toggle icon button that appears
 * only while that field is closed. At other breakpoints it renders a permanently visible desktop
 * field. Both fields bind to SearchedText, and its setter forwards every change to OnTextChanged;
 * Immediate makes this happen on each keystroke. The component subscribes to
 * WindowSizeManagerService at initialisation to re-render on breakpoint changes and unsubscribes
 * in Dispose. Focus requests are kept in flags and carried out in OnAfterRenderAsync, because the
 * captured field references exist only after rendering.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.ListSelection;

public class ListSelectionSearchField : ComponentBase, IDisposable
{
    /// <summary>
    /// SVG markup passed as MudBlazor icons. CloseIcon is used both as the mobile adornment and as
    /// the toggle icon for the open state.
    /// </summary>
    private const string CloseIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M18.3 5.71c-.39-.39-1.02-.39-1.41 0L12 10.59 7.11 5.7c-.39-.39-1.02-.39-1.41 0-.39.39-.39 1.02 0 1.41L10.59 12 5.7 16.89c-.39.39-.39 1.02 0 1.41.39.39 1.02.39 1.41 0L12 13.41l4.89 4.89c.39.39 1.02.39 1.41 0 .39-.39.39-1.02 0-1.41L13.41 12l4.89-4.89c.38-.38.38-1.02 0-1.4z\"/>";
    private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

    [Inject]
    private WindowSizeManagerService SizeManager { get; set; } = null!;

    [Parameter]
    public string SearchHint { get; set; } = string.Empty;

    [Parameter]
    public EventCallback<string> OnTextChanged { get; set; }

    [Parameter]
    public EventCallback<bool> OnSearchFieldOpen { get; set; }

    [Parameter]
    public string SearchBarStyleDesktop { get; set; } = string.Empty;

    [Parameter]
    public string SearchBarStyleMobile { get; set; } = string.Empty;

    [Parameter]
    public string StartSearchText { get; set; } = string.Empty;

    [Parameter]
    public Action OnSearchTextChange { get; set; }

    [Parameter]
    public bool IsDialog { get; set; }

    /// <summary>
    /// Set when the mobile field opens and cleared once OnAfterRenderAsync has focused it.
    /// </summary>
    private bool _shouldFocusSearchField;
    private bool _searchFieldOpen;
    /// <summary>
    /// Flipped on every toggle. It controls whether a breakpoint change on mobile raises
    /// OnSearchFieldOpen.
    /// </summary>
    private bool _mobileSearchBarOpen;
    /// <summary>
    /// Makes the automatic dialog focus of the desktop field happen only once.
    /// </summary>
    private bool _isFocused;

    private string SearchButtonStyle => 
        _searchFieldOpen ? "z-index: 999; top: 0px; right: 18px;" : DefaultButtonStyle;

    private string DefaultSearchButtonStyle => "top: 0px; right: 16px; position: relative;";
    /// <summary>
    /// Inside a dialog the closed toggle button gets a relative offset; otherwise it gets no inline
    /// style.
    /// </summary>
    private string DefaultButtonStyle => IsDialog ? DefaultSearchButtonStyle : string.Empty;

    /// <summary>
    /// When open, the field gets the inbox animation class in a dialog and no class elsewhere. When
    /// closed, it gets the hide class.
    /// </summary>
    private string SearchFieldAnimation => _searchFieldOpen ? DialogAnimationView : "searchTextFieldHide";
    private string DialogAnimationView => IsDialog ? "searchTextFieldInbox"  : string.Empty;
    private string SearchFieldAnimationContainer =>_searchFieldOpen ? "searchTextFieldListSelection" : "searchTextFieldHide";
    private System.Guid? _token;

    private string _searchedText = string.Empty;

    /// <summary>
    /// Every assignment notifies OnTextChanged, including clears made in code. OnInitialized writes
    /// the backing field directly, so the starting text is not reported.
    /// </summary>
    private string SearchedText
    {
        get => _searchedText;
        set
        {
            _searchedText = value;
            OnTextChanged.InvokeAsync(value);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (SizeManager.CurrentBreakpoint == Breakpoint.Xs)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "color: white; position: relative");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "style", "display: block");
            builder.AddAttribute(4, "class", SearchFieldAnimationContainer);
            builder.OpenComponent<MudTextField<string>>(5);
            builder.AddComponentParameter(6, "Immediate", true);
            builder.AddComponentParameter(7, "Placeholder", SearchHint);
            builder.AddComponentParameter(8, "Variant", Variant.Outlined);
            builder.AddComponentParameter(9, "Lines", 1);
            builder.AddComponentParameter(10, "Underline", false);
            builder.AddComponentParameter(11, "InputType", InputType.Text);
            builder.AddComponentParameter(12, "Margin", Margin.Dense);
            builder.AddComponentParameter(13, "Class", SearchFieldAnimation);
            builder.AddComponentParameter(14, "Style", SearchBarStyleMobile);
            builder.AddComponentParameter(15, "Adornment", Adornment.End);
            builder.AddComponentParameter(16, "AdornmentIcon", CloseIcon);
            // Clicking the close adornment goes through the same toggle as the icon button.
            builder.AddComponentParameter(17, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(ToggleSearchField)));
            builder.AddComponentParameter(18, "AdornmentColor", Color.Inherit);
            builder.AddComponentParameter(19, "Value", SearchedText);
            builder.AddComponentParameter(20, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => SearchedText = value)));
            // The captured reference is what the focus logic later uses.
            builder.AddComponentReferenceCapture(21, reference => _searchTextFieldMobile = (MudTextField<string>)reference);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenComponent<MudSpacer>(22);
        builder.CloseComponent();

        // The desktop field is always rendered at non-Xs breakpoints and has no open or closed
        // state.
        if (SizeManager.CurrentBreakpoint != Breakpoint.Xs)
        {
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "style", "position: relative;");
            builder.OpenElement(25, "div");
            builder.OpenComponent<MudTextField<string>>(26);
            builder.AddComponentParameter(27, "Placeholder", SearchHint);
            builder.AddComponentParameter(28, "Variant", Variant.Outlined);
            builder.AddComponentParameter(29, "Adornment", Adornment.Start);
            builder.AddComponentParameter(30, "AdornmentIcon", SearchIcon);
            builder.AddComponentParameter(31, "AdornmentColor", Color.Inherit);
            builder.AddComponentParameter(32, "Style", SearchBarStyleDesktop);
            builder.AddComponentParameter(33, "InputType", InputType.Text);
            builder.AddComponentParameter(34, "Lines", 1);
            builder.AddComponentParameter(35, "Immediate", true);
            builder.AddComponentParameter(36, "Value", SearchedText);
            builder.AddComponentParameter(37, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => SearchedText = value)));
            builder.AddComponentReferenceCapture(38, reference => _searchTextFieldDesktop = (MudTextField<string>)reference);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        // The toggle button is shown only while the mobile field is closed, so SearchToggleIcon
        // yields SearchIcon here. Once the field is open, the close adornment toggles it back.
        if (SizeManager.CurrentBreakpoint == Breakpoint.Xs && !_searchFieldOpen)
        {
            builder.OpenComponent<MudIconButton>(39);
            builder.AddComponentParameter(40, "Icon", SearchToggleIcon());
            builder.AddComponentParameter(41, "Style", SearchButtonStyle);
            builder.AddComponentParameter(42, "Edge", Edge.Start);
            builder.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(ToggleSearchField)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// The subscription token is stored so that Dispose can unsubscribe. A non-blank
    /// StartSearchText pre-fills the text and opens the field without raising OnTextChanged.
    /// </summary>
    protected override void OnInitialized()
    {
        _token = SizeManager.Subscribe(OnSizeChange);

        if (string.IsNullOrWhiteSpace(StartSearchText))
            return;

        _searchedText = StartSearchText;
        _searchFieldOpen = true;
    }

    public void ClearSearchText() => SearchedText = string.Empty;

    /// <summary>
    /// Notifies OnSearchFieldOpen only while the mobile bar is flagged open.
    /// </summary>
    private void OnSearchFieldVisibilityChange()
    {
        if(_mobileSearchBarOpen)
            OnSearchFieldOpen.InvokeAsync();
    }

    private string SearchToggleIcon() => _searchFieldOpen ? CloseIcon : SearchIcon;

    /// <summary>
    /// Breakpoint notifications are marshalled to the renderer through InvokeAsync before
    /// re-rendering. On mobile, the open notification is raised first.
    /// </summary>
    private void OnSizeChange(Breakpoint breakpoint)
    {
        if (SizeManager.IsMobile)
            OnSearchFieldVisibilityChange();
        InvokeAsync(StateHasChanged);
    }

    private MudTextField<string> _searchTextFieldMobile = null!;
    private MudTextField<string> _searchTextFieldDesktop = null!;


    /// <summary>
    /// The mobile field is focused after the render that follows opening it. In a dialog, the
    /// desktop field is focused once, after its first render that has a reference.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (_shouldFocusSearchField && _searchTextFieldMobile is not null)
        {
            await _searchTextFieldMobile.FocusAsync();
            _shouldFocusSearchField = false;
        }

        if (IsDialog && _searchTextFieldDesktop is not null && !_isFocused)
        {
            await _searchTextFieldDesktop.FocusAsync();
            _isFocused = true;
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Focuses the desktop field only; this has no effect before that field has been rendered.
    /// </summary>
    public void FocusSearchField() => _searchTextFieldDesktop?.FocusAsync();

    /// <summary>
    /// Example: when the field is closed, it opens, the focus flag is set and OnSearchFieldOpen
    /// receives true. When it is open, the text is cleared first, so OnTextChanged gets an empty
    /// string, then the field closes and OnSearchFieldOpen receives false.
    /// </summary>
    private void ToggleSearchField()
    {
        if (_searchFieldOpen)
            SearchedText = string.Empty;

        _searchFieldOpen = !_searchFieldOpen;
        _shouldFocusSearchField = _searchFieldOpen;

        _mobileSearchBarOpen = !_mobileSearchBarOpen;
        // This immediate focus may hit a field that is not yet visible. The flag set above repeats
        // the focus after the next render.
        _searchTextFieldMobile?.FocusAsync();
        OnSearchFieldOpen.InvokeAsync(_searchFieldOpen);
    }


    /// <summary>
    /// Unsubscribes only if OnInitialized actually subscribed.
    /// </summary>
    public void Dispose()
    {
        if (_token.HasValue)
            SizeManager.Unsubscribe(_token.Value);
    }
}
