/*
 * Renders a workflow search box whose layout follows the window breakpoint. On extra-small screens
 * a toggle button shows or hides an outlined text field; on larger screens a field with a trailing
 * icon is always shown. Text typed into either field goes through the SearchedText setter, which
 * stores it and raises OnTextChanged. The component subscribes to the window size service at
 * initialization so breakpoint changes re-render it, and unsubscribes with the saved token on
 * disposal. Opening the mobile field sets a flag that the next OnAfterRenderAsync consumes to
 * focus it.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.SharedWebComponents.Services;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Home.Components;

public class WorkflowSearchField : ComponentBase, IDisposable
{
    /// <summary>
    /// Set when the mobile field is opened and cleared after the next render, because the field to
    /// focus exists only once the open state has been rendered.
    /// </summary>
    private bool _shouldFocusSearchField;
    /// <summary>
    /// Subscription token from the size manager; null until OnInitialized runs.
    /// </summary>
    private Guid? _token;
    private string _searchedText = string.Empty;
    /// <summary>
    /// Both field branches write this reference, so it points at whichever field rendered last; on
    /// a small screen with the field closed, no field renders to set it.
    /// </summary>
    private MudTextField<string> _searchTextField = null!;

    [Inject]
    private WindowSizeManagerService SizeManager { get; set; } = null!;

    [Parameter]
    public EventCallback<string> OnTextChanged { get; set; }

    [Parameter]
    public EventCallback<bool> OnSearchFieldOpen { get; set; }

    [Parameter]
    public Action? OnSearchTextChange { get; set; }

    [Parameter]
    public string SearchHint { get; set; } = string.Empty;

    [Parameter]
    public string SearchBarStyleDesktop { get; set; } = string.Empty;

    [Parameter]
    public string SearchBarStyleMobile { get; set; } = string.Empty;

    [Parameter]
    public string SearchButtonStyle { get; set; } = string.Empty;

    [Parameter]
    public bool SearchFieldOpen { get; set; }

    /// <summary>
    /// CSS class for the mobile field, switched between searchTextFieldHide and
    /// searchTextFieldMobile by ToggleSearchField.
    /// </summary>
    [Parameter]
    public string SearchFieldAnimation { get; set; } = "searchTextFieldHide";

    /// <summary>
    /// Every assignment, including those from either field's ValueChanged callback, forwards the
    /// new text to OnTextChanged.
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
        // Only Xs counts as small; Sm and wider get the desktop layout.
        var isSmallScreen = SizeManager.CurrentBreakpoint == Breakpoint.Xs;

        // Xs and open gives mobile field, spacer, button; Xs and closed gives spacer and button;
        // wider screens give spacer and desktop field.
        if (isSmallScreen && SearchFieldOpen)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "color: white; position: relative; width: 100%");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "style", "display: block");

            // The mobile and desktop fields use separate fixed sequence ranges, so the diff never
            // treats one as the other when the breakpoint changes.
            builder.OpenComponent<MudTextField<string>>(4);
            builder.AddComponentParameter(5, "Immediate", true);
            builder.AddComponentParameter(6, "Placeholder", SearchHint);
            builder.AddComponentParameter(7, "Variant", Variant.Outlined);
            builder.AddComponentParameter(8, "Lines", 1);
            builder.AddComponentParameter(9, "Clearable", false);
            builder.AddComponentParameter(10, "InputType", InputType.Text);
            builder.AddComponentParameter(11, "Margin", Margin.Dense);
            builder.AddComponentParameter(12, "Class", SearchFieldAnimation);
            builder.AddComponentParameter(13, "Style", SearchBarStyleMobile);
            builder.AddComponentParameter(14, "Adornment", Adornment.End);
            builder.AddComponentParameter(15, "AdornmentColor", Color.Inherit);
            // Value plus a ValueChanged that writes back through SearchedText forms a manual
            // two-way binding.
            builder.AddComponentParameter(16, "Value", SearchedText);
            builder.AddComponentParameter(17, "ValueChanged",
                EventCallback.Factory.Create<string>(this, text => SearchedText = text));
            builder.AddComponentReferenceCapture(18, field => _searchTextField = (MudTextField<string>)field);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenComponent<MudSpacer>(19);
        builder.CloseComponent();

        if (!isSmallScreen)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "style", "position: relative");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "style", "margin-right: 26px;");

            builder.OpenComponent<MudTextField<string>>(24);
            builder.AddComponentParameter(25, "Class", "searchTextFieldDesktop");
            builder.AddComponentParameter(26, "Immediate", true);
            builder.AddComponentParameter(27, "Placeholder", SearchHint);
            builder.AddComponentParameter(28, "Variant", Variant.Outlined);
            builder.AddComponentParameter(29, "Lines", 1);
            builder.AddComponentParameter(30, "Clearable", false);
            builder.AddComponentParameter(31, "InputType", InputType.Text);
            builder.AddComponentParameter(32, "Margin", Margin.Dense);
            builder.AddComponentParameter(33, "Style", SearchBarStyleDesktop);
            builder.AddComponentParameter(34, "Adornment", Adornment.End);
            // Same icon markup that SearchToggleIcon returns for the closed state.
            builder.AddComponentParameter(35, "AdornmentIcon", """<path d="M0 0h24v24H0z" fill="none"/><path d="M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z"/>""");
            builder.AddComponentParameter(36, "AdornmentColor", Color.Inherit);
            builder.AddComponentParameter(37, "Value", SearchedText);
            builder.AddComponentParameter(38, "ValueChanged",
                EventCallback.Factory.Create<string>(this, text => SearchedText = text));
            builder.AddComponentReferenceCapture(39, field => _searchTextField = (MudTextField<string>)field);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        if (isSmallScreen)
        {
            builder.OpenComponent<MudIconButton>(40);
            builder.AddComponentParameter(41, "Icon", SearchToggleIcon());
            builder.AddComponentParameter(42, "Style", SearchButtonStyle);
            builder.AddComponentParameter(43, "Edge", Edge.Start);
            builder.AddComponentParameter(44, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, ToggleSearchField));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Picks the toggle button's icon markup from SearchFieldOpen on each render; the closed-state
    /// string matches the desktop adornment.
    /// </summary>
    private string SearchToggleIcon()
    {
        if (SearchFieldOpen)
        {
            return """<path d="M0 0h24v24H0V0z" fill="none"/><path d="M18.3 5.71c-.39-.39-1.02-.39-1.41 0L12 10.59 7.11 5.7c-.39-.39-1.02-.39-1.41 0-.39.39-.39 1.02 0 1.41L10.59 12 5.7 16.89c-.39.39-.39 1.02 0 1.41.39.39 1.02.39 1.41 0L12 13.41l4.89 4.89c.39.39 1.02.39 1.41 0 .39-.39.39-1.02 0-1.41L13.41 12l4.89-4.89c.38-.38.38-1.02 0-1.4z"/>""";
        }
        return """<path d="M0 0h24v24H0z" fill="none"/><path d="M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z"/>""";
    }

    protected override void OnInitialized()
    {
        // The token is kept so Dispose can remove this exact subscription.
        _token = SizeManager.Subscribe(OnSizeChange);
        base.OnInitialized();
    }

    protected override Task OnAfterRenderAsync(bool firstRender)
    {
        // The flag is cleared after one use, so later renders, such as those from typing, do not
        // move focus again.
        if (_shouldFocusSearchField)
        {
            _searchTextField.FocusAsync();
            _shouldFocusSearchField = false;
        }

        return base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Lets a parent focus the field; it needs a field to have rendered so the reference is set.
    /// </summary>
    public void FocusSearchField()
    {
        _searchTextField.FocusAsync();
    }

    private void OnSizeChange(Breakpoint breakpoint)
    {
        // InvokeAsync runs StateHasChanged on the component's dispatcher, whatever thread the size
        // notification arrives on.
        InvokeAsync(StateHasChanged);
    }

    private void ToggleSearchField()
    {
        // Example: closed to open sets SearchFieldOpen true, the class to searchTextFieldMobile
        // and the focus flag true; the click callback's re-render then shows the field and
        // OnAfterRenderAsync focuses it.
        SearchFieldOpen = !SearchFieldOpen;
        SearchFieldAnimation = SearchFieldOpen ? "searchTextFieldMobile" : "searchTextFieldHide";
        _shouldFocusSearchField = SearchFieldOpen;
        // The callback receives the new open state.
        OnSearchFieldOpen.InvokeAsync(SearchFieldOpen);
    }

    public void Dispose()
    {
        // A null token means OnInitialized never subscribed, so there is nothing to remove.
        if (_token != null)
        {
            SizeManager.Unsubscribe(_token.Value);
        }
    }
}
