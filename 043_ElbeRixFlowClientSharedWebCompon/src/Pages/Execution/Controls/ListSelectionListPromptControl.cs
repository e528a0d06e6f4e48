/*
 * Renders the title and search bar for a list selection bound to a ListSelectionListViewModel,
 * both inline and in dialogs through IsDialog. Layout depends on the breakpoint from
 * WindowSizeManagerService and on whether the search field is open; on extra-small screens the
 * title is hidden while searching. Search text reaches the view model through ChangeFilter, and a
 * clear button appears while the filter is not empty. The component subscribes to size changes in
 * OnInitialized and needs Dispose to release that subscription.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionFullscreen;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.SharedWebComponents.Services;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;


public class ListSelectionListPromptControl : ComponentBase, IDisposable
{
    // references in hierarchy
    private ListSelectionSearchField _listSelectionSearchField;

    /// <summary>
    /// Toggled by OnSearchFieldOpen. It drives the title visibility on Xs screens and the choice
    /// made in SearchBarContainerStyle.
    /// </summary>
    private bool _searchFieldOpen;
    
    /// <summary>
    /// Holds the subscription token from SizeManager. If it was never set, Dispose skips
    /// unsubscribing.
    /// </summary>
    private Guid? _token;

    [Inject] private WindowSizeManagerService SizeManager { get; set; }
    
    [Parameter] [EditorRequired] public ListSelectionListViewModel ViewModel { get; set; }

    [Parameter] public Action CloseAction { get; set; }

    /// <summary>
    /// Optional callback invoked after the search field is toggled, letting the owner re-render
    /// itself.
    /// </summary>
    [Parameter] public Action Render { get; set; }
    
    [Parameter] public bool IsDialog { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "listSelectionDialogTitle");
        // The two title blocks are mutually exclusive by breakpoint. On Xs the title shows only
        // while the search field is closed, and on any other breakpoint it always shows.
        if (SizeManager.CurrentBreakpoint == Breakpoint.Xs && !_searchFieldOpen)
        {
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "listSelectionPrompt");
            __builder.AddAttribute(4, "style", "padding-top: 6px");
            __builder.OpenComponent<ControlPrompt>(5);
            __builder.AddComponentParameter(6, "Prompt", ViewModel.Title);
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        if (SizeManager.CurrentBreakpoint != Breakpoint.Xs)
        {
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "listSelectionPrompt");
            __builder.AddAttribute(9, "style", "padding-top: 6px");
            __builder.OpenComponent<ControlPrompt>(10);
            __builder.AddComponentParameter(11, "Prompt", ViewModel.Title);
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        __builder.OpenElement(12, "div");
        __builder.AddAttribute(13, "class", "blueColor");
        __builder.AddAttribute(14, "style", SearchBarContainerStyle);
        __builder.OpenComponent<ListSelectionSearchField>(15);
        __builder.AddComponentParameter(16, "StartSearchText", ViewModel.SearchFilter);
        __builder.AddComponentParameter(17, "SearchHint", ViewModel.Strings.Search);
        __builder.AddComponentParameter(18, "SearchBarStyleDesktop", SearchBarStyleDesktop);
        __builder.AddComponentParameter(19, "SearchBarStyleMobile", SearchBarStyleMobile);
        __builder.AddComponentParameter(20, "OnTextChanged", EventCallback.Factory.Create<string>(this, new Action<string>(OnSearchTextChanged)));
        __builder.AddComponentParameter(21, "OnSearchFieldOpen", EventCallback.Factory.Create<bool>(this, new Action(OnSearchFieldOpen)));
        __builder.AddComponentParameter(22, "IsDialog", IsDialog);
        __builder.AddComponentReferenceCapture(23, reference => _listSelectionSearchField = (ListSelectionSearchField) reference);
        __builder.CloseComponent();
        // The clear button is rendered only while SearchFilter is not equal to string.Empty.
        // Clicking it runs ClearViewModelSearchText.
        if (ViewModel.SearchFilter != string.Empty)
        {
            __builder.OpenElement(24, "div");
            __builder.AddAttribute(25, "style", "position: absolute; right: 0;");
            __builder.OpenComponent<MudIconButton>(26);
            __builder.AddComponentParameter(27, "Size", Size.Medium);
            __builder.AddComponentParameter(28, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M18.3 5.71c-.39-.39-1.02-.39-1.41 0L12 10.59 7.11 5.7c-.39-.39-1.02-.39-1.41 0-.39.39-.39 1.02 0 1.41L10.59 12 5.7 16.89c-.39.39-.39 1.02 0 1.41.39.39 1.02.39 1.41 0L12 13.41l4.89 4.89c.39.39 1.02.39 1.41 0 .39-.39.39-1.02 0-1.41L13.41 12l4.89-4.89c.38-.38.38-1.02 0-1.4z\"/>");
            __builder.AddComponentParameter(29, "Edge", Edge.Start);
            __builder.AddComponentParameter(30, "Style", "top: -2px; right: 0; position: relative");
            __builder.AddComponentParameter(31, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(ClearViewModelSearchText)));
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        __builder.CloseElement();
        __builder.CloseElement();
    }

    /// <summary>
    /// Subscribing before the first render means every size change re-renders the component until
    /// Dispose.
    /// </summary>
    protected override void OnInitialized()
    {
        _token = SizeManager.Subscribe(OnSizeChange);
        base.OnInitialized();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Reports focus to the view model once, on the first render only.
            ViewModel.ControlFocusedCommand.Execute(null);
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    private void OnSearchTextChanged(string searchedText)
    {
        ViewModel.ChangeFilter.Execute(searchedText);
    }

    /// <summary>
    /// Dialogs get 16px horizontal padding, and inline use gets none.
    /// </summary>
    private string AdditionalStylingForDialog { 
        get {
            if (!IsDialog)
            {
                return string.Empty;
            }

            return "padding-left: 16px; padding-right: 16px;";
        } 
    }
    /// <summary>
    /// When open, the container takes the full width plus any dialog padding. When closed, it is
    /// pushed to the right with 40px of left padding in a flex row.
    /// </summary>
    private string SearchBarContainerStyle => _searchFieldOpen ? 
        "width: 100%; " + AdditionalStylingForDialog + " align-items: center; position: relative;" : 
        "margin-left: auto; padding-left: 40px; display: flex; align-items: center; position: relative;";

    /// <summary>
    /// Each call flips the state, so the field's open event toggles it rather than setting it, and
    /// focus is reported to the view model first. Because the callback targets this component,
    /// Blazor re-renders it after the handler, and Render lets the owner re-render too.
    /// </summary>
    private void OnSearchFieldOpen()
    {
        ViewModel.ControlFocusedCommand.Execute(null);
        _searchFieldOpen = !_searchFieldOpen;
        Render?.Invoke();
    }

    private string SearchBarStyleDesktop => "height: 40px; min-width: 240px; margin-top: -4px; margin-left: 8px; padding-right: 30px;";
    
    private string SearchBarStyleMobile =>  "color: #707070; background-color: white; border-radius: 5px; border-color: gray; height: 40px;";
    
    public void FocusPromptSearchField()
    {
        _listSelectionSearchField?.FocusSearchField();
    }
    
    /// <summary>
    /// Clears both sides so they stay in step: the view model filter is set to empty, and the
    /// search field's own text is cleared if that field has been rendered. It is called by the
    /// clear button and by the grouped list control when its view model changes.
    /// </summary>
    public void ClearViewModelSearchText()
    {
        ViewModel.ChangeFilter.Execute(string.Empty);
        _listSelectionSearchField?.ClearSearchText();
    }

    /// <summary>
    /// The size service may raise this outside the renderer's context, so InvokeAsync schedules
    /// StateHasChanged there. Rendering reads CurrentBreakpoint itself.
    /// </summary>
    private void OnSizeChange(MudBlazor.Breakpoint breakpoint)
    {
        InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Releases the size subscription so the service stops calling back into a disposed component.
    /// </summary>
    public void Dispose()
    {
        if (_token.HasValue)
        {
            SizeManager.Unsubscribe(_token.Value);
        }
    }
}
