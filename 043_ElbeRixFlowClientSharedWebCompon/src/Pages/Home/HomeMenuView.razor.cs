/*
 * Renders the home menu's workflow and inbox entries, as a centered card grid on wide screens and
 * as a list with dividers on mobile, choosing between them through the injected size service.
 * BuildRenderTree opens an outer grid and RenderContent picks the branch; the card branch numbers
 * the cards in order and keeps the highest number in TotalNumberOfCards. Rendering is gated by
 * ShouldRenderHomeMenuView, which OnAfterRenderAsync clears after every render. Only
 * SetShouldRender, the parameter itself or a mobile/desktop switch reported by the size
 * subscription sets it again. The subscription is taken in OnInitialized and released in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Home.Components;
using ElbeRix.Flow.Client.SharedWebComponents.Services;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Home;

public class HomeMenuView : ComponentBase, IDisposable
{
    public int _focusedWorkflowCardId;
    /// <summary>
    /// Subscription handle from SizeManager.Subscribe; it stays null until OnInitialized runs, and
    /// Dispose unsubscribes only when it was set.
    /// </summary>
    private Guid? _token;
    /// <summary>
    /// Last layout mode seen. The first render records it, and OnSizeChange compares against it so
    /// that only a real mobile/desktop switch forces a re-render.
    /// </summary>
    private bool _isMobile;


    [Inject]
    private WindowSizeManagerService SizeManager { get; set; } = null!;

    [Inject]
    private IHomeViewCardFocusState CardFocusState { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Parameter]
    public MenuViewModel SelectedMenu { get; set; } = null!;

    [Parameter]
    public bool IsPaused { get; set; } = false;

    [Parameter]
    public int ElementInFocus { get; set; }

    
    [Parameter]
    public int WorkflowCardId { get; set; }
    /// <summary>
    /// Not a parameter; RenderWorkflowCards overwrites it with the highest card number, e.g. three
    /// workflows and two inboxes give 5. Only the grid branch sets it, and a menu with no cards
    /// leaves the previous value.
    /// </summary>
    public int TotalNumberOfCards { get; set; }
    

    [Parameter]
    public IMaybe<ContextualMenuViewModel> ContextMenuModel { get; set; } = Actually.No<ContextualMenuViewModel>();

    /// <summary>
    /// Starts true so the first render goes through; ShouldRender returns it unchanged.
    /// </summary>
    [Parameter]
    public bool ShouldRenderHomeMenuView { get; set; } = true;

    public Action OnClick { get; set; } = null!;

    /// <summary>
    /// Sequence numbers are fixed literals tied to their place in the code, so the renderer can
    /// match frames between renders; each must stay unique and constant, including in the nested
    /// fragments.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "Spacing", 0);
        builder.AddComponentParameter(2, "Class", "workflowCardGrid");
        builder.AddComponentParameter(3, "id", _homeMenuViewContainer);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderContent);
        builder.CloseComponent();
    }

    private void RenderContent(RenderTreeBuilder builder)
    {
        // Reads SizeManager.IsMobile live rather than _isMobile, so the layout follows the service
        // even before the first render has recorded a mode.
        if (!SizeManager.IsMobile)
        {
            builder.OpenComponent<MudItem>(5);
            builder.AddComponentParameter(6, "xs", 12);
            builder.AddComponentParameter(7, "sm", 12);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderCardGrid);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudList<string>>(62);
        builder.AddComponentParameter(63, "ReadOnly", false);
        builder.AddComponentParameter(64, "Style", "padding-top: 0");
        builder.AddAttribute(65, "ChildContent", (RenderFragment)RenderWorkflowList);
        builder.CloseComponent();
    }

    private void RenderCardGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(9);
        builder.AddComponentParameter(10, "Spacing", 0);
        builder.AddComponentParameter(11, "Justify", Justify.Center);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)RenderCardRow);
        builder.CloseComponent();
    }

    /// <summary>
    /// Splits the row into 1 + 10 + 1 of the grid's 12 columns; the empty papers on each side act
    /// as margins around the cards.
    /// </summary>
    private void RenderCardRow(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(13);
        builder.AddComponentParameter(14, "xs", 1);
        builder.AddComponentParameter(15, "sm", 1);
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudPaper>(17);
            paper.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(18, "\r\n                ");

        builder.OpenComponent<MudItem>(19);
        builder.AddComponentParameter(20, "xs", 10);
        builder.AddComponentParameter(21, "sm", 10);
        builder.AddComponentParameter(22, "id", _workflowContainer);
        builder.AddAttribute(23, "ChildContent", (RenderFragment)RenderWorkflowCards);
        builder.CloseComponent();
        builder.AddMarkupContent(56, "\r\n                ");

        builder.OpenComponent<MudItem>(57);
        builder.AddComponentParameter(58, "xs", 1);
        builder.AddComponentParameter(59, "sm", 1);
        builder.AddAttribute(60, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudPaper>(61);
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderWorkflowCards(RenderTreeBuilder builder)
    {
        // Numbers run across all containers rather than restarting per category. For example, two
        // workflows in the first container get 1 and 2, and an inbox in the second gets 3. Items
        // that are neither workflow nor inbox take no number.
        var nextCardId = 1;
        foreach (var container in SelectedMenu.Content)
        {
            if (container.HasCategory)
            {
                // The category header is emitted only for containers that have a category; the
                // item container below is emitted for every container, even an empty one.
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "workflowCategory");
                builder.OpenElement(26, "p");
                builder.AddAttribute(27, "class", "workflowCategoryText");
                builder.AddContent(28, container.Title);
                builder.CloseElement();
                builder.AddMarkupContent(29, "\r\n                                <span></span>");
                builder.CloseElement();
            }

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "workflowCardContainer");
            foreach (var item in container.Items)
            {
                if (item.IsWorkflow)
                {
                    var cardId = nextCardId;
                    TotalNumberOfCards = nextCardId;
                    nextCardId++;
                    builder.OpenElement(32, "div");
                    // The wrapper div's id is the card number itself. Inbox wrappers get no id,
                    // though their card still receives its number as WorkflowCardId.
                    builder.AddAttribute(33, "id", cardId);
                    builder.AddAttribute(34, "style", "display: flex;");
                    builder.OpenComponent<WorkflowItemCard>(35);
                    builder.AddComponentParameter(36, "OnClick", (Action)item.Click);
                    builder.AddComponentParameter(37, "OnContextualClick", (Action)item.ContextualClick);
                    builder.AddComponentParameter(38, "HasContextualClick", true);
                    builder.AddComponentParameter(39, "Icon", item.Icon);
                    builder.AddComponentParameter(40, "Color", item.Color);
                    builder.AddComponentParameter(41, "Title", item.Title);
                    builder.AddComponentParameter(42, "Description", item.Description);
                    builder.AddComponentParameter(43, "IsPaused", item.IsPaused);
                    builder.AddComponentParameter(44, "WorkflowCardId", cardId);
                    // Only the item whose workflow matches the open contextual menu receives it;
                    // every other card gets an empty Maybe.
                    builder.AddComponentParameter(45, "ContextViewModel", ContextViewModel(item));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else if (item.IsInbox)
                {
                    var cardId = nextCardId;
                    TotalNumberOfCards = nextCardId;
                    nextCardId++;
                    builder.OpenElement(46, "div");
                    builder.AddAttribute(47, "style", "display: flex;");
                    builder.OpenComponent<WorkflowInboxCard>(48);
                    builder.AddComponentParameter(49, "OnClick", (Action)item.Click);
                    builder.AddComponentParameter(50, "Icon", item.Icon);
                    builder.AddComponentParameter(51, "Color", item.Color);
                    builder.AddComponentParameter(52, "Title", item.Title);
                    builder.AddComponentParameter(53, "Amount", item.Amount);
                    builder.AddComponentParameter(54, "WorkflowCardId", cardId);
                    builder.AddComponentParameter(55, "Description", item.Description);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Walks the same content as the card branch but assigns no card numbers. A divider follows
    /// each workflow and inbox entry.
    /// </summary>
    private void RenderWorkflowList(RenderTreeBuilder builder)
    {
        foreach (var container in SelectedMenu.Content)
        {
            if (container.HasCategory)
            {
                builder.OpenComponent<MudListSubheader>(66);
                builder.AddComponentParameter(67, "Style", "padding-top: 20px !important");
                builder.AddAttribute(68, "ChildContent", (RenderFragment)(header => header.AddContent(69, container.Title)));
                builder.CloseComponent();
            }

            foreach (var item in container.Items)
            {
                if (item.IsWorkflow)
                {
                    builder.OpenComponent<WorkflowListItem>(70);
                    builder.AddComponentParameter(71, "OnClick", (Action)item.Click);
                    builder.AddComponentParameter(72, "OnContextualClick", (Action)item.ContextualClick);
                    builder.AddComponentParameter(73, "HasContextualClick", true);
                    builder.AddComponentParameter(74, "Icon", item.Icon);
                    builder.AddComponentParameter(75, "Color", item.Color);
                    builder.AddComponentParameter(76, "Title", item.Title);
                    builder.AddComponentParameter(77, "Description", item.Description);
                    builder.AddComponentParameter(78, "IsPaused", item.IsPaused);
                    builder.AddComponentParameter(79, "ContextViewModel", ContextViewModel(item));
                    builder.CloseComponent();
                    builder.AddMarkupContent(80, "\r\n                        ");
                    builder.OpenComponent<MudDivider>(81);
                    builder.CloseComponent();
                }
                else if (item.IsInbox)
                {
                    // Inbox entries are wrapped in a div, while workflow entries are added
                    // directly to the list.
                    builder.OpenElement(82, "div");
                    builder.OpenComponent<WorkflowListInbox>(83);
                    builder.AddComponentParameter(84, "OnClick", (Action)item.Click);
                    builder.AddComponentParameter(85, "Icon", item.Icon);
                    builder.AddComponentParameter(86, "Color", item.Color);
                    builder.AddComponentParameter(87, "Title", item.Title);
                    builder.AddComponentParameter(88, "Amount", item.Amount);
                    builder.AddComponentParameter(89, "Description", item.Description);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.AddMarkupContent(90, "\r\n                        ");
                    builder.OpenComponent<MudDivider>(91);
                    builder.CloseComponent();
                }
            }
        }
    }

    /// <summary>
    /// Because the flag is cleared after each render, a parent must call this before triggering a
    /// render it wants shown; otherwise ShouldRender returns false and the update is skipped.
    /// </summary>
    public void SetShouldRender()
    {
        ShouldRenderHomeMenuView = true;
    }

    protected override bool ShouldRender()
    {
        return ShouldRenderHomeMenuView;
    }


    /// <summary>
    /// On the first render it records the starting layout mode. After every render it clears the
    /// flag, so later parameter updates render nothing until the flag is set again.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _isMobile = SizeManager.IsMobile;
        }

        ShouldRenderHomeMenuView = false;
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Returns the shared contextual model only when it holds a value whose Workflow value-equals
    /// the left side of the item's Actual. Otherwise it returns a fresh empty Maybe.
    /// </summary>
    public IMaybe<ContextualMenuViewModel> ContextViewModel(MenuItemViewModel menuItem)
    {
        if (ContextMenuModel.TryGetValue(out var value) &&
            menuItem.Actual.Left().ValueEquals(value.Workflow))
        {
            return ContextMenuModel;
        }

        return Actually.No<ContextualMenuViewModel>();
    }

    /// <summary>
    /// Element ids given to the outer grid and to the column that holds the workflow cards.
    /// </summary>
    private string _homeMenuViewContainer = "app";
    private string _workflowContainer = "workflows";

    protected override void OnInitialized()
    {
        // The returned token is kept so that Dispose can remove this callback.
        _token = SizeManager.Subscribe(OnSizeChange);
        base.OnInitialized();
    }

    /// <summary>
    /// Ignores the breakpoint argument and compares SizeManager.IsMobile with the stored mode.
    /// Repeated breakpoints within the same mode cause no render. InvokeAsync runs StateHasChanged
    /// on the component's dispatcher, which a callback raised from elsewhere needs.
    /// </summary>
    private void OnSizeChange(Breakpoint breakpoint)
    {
        if (SizeManager.IsMobile && !_isMobile)
        {
            ShouldRenderHomeMenuView = true;
            _isMobile = true;
            InvokeAsync(StateHasChanged);
        }
        else if (!SizeManager.IsMobile && _isMobile)
        {
            ShouldRenderHomeMenuView = true;
            _isMobile = false;
            InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Unsubscribing stops the size service from calling OnSizeChange on a component that is no
    /// longer rendered.
    /// </summary>
    public void Dispose()
    {
        if (_token != null)
        {
            SizeManager.Unsubscribe(_token.Value);
        }
    }
}
