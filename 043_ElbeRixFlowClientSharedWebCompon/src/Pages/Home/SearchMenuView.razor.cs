/*
 * Shows home-page search results either as cards in a centered grid or, on extra-small screens, as
 * a list with dividers. The layout is chosen on every render from the window size service's
 * current breakpoint. Setting the SearchedText parameter starts a debounced search, and the
 * provider's results then replace the item collection, reset card focus and queue a re-render.
 * Window size changes also queue a re-render, through a subscription taken in OnInitialized and
 * released in Dispose. Each card or row sends its clicks to commands on HomeViewModel, and only
 * the result whose workflow matches the contextual menu's workflow receives that menu model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Home.Components;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using MudBlazor;
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Home
{
    public class SearchMenuView: ComponentBase, IDisposable
    {
        [Inject] private IHomeViewCardFocusState CardFocusState { get; set; } = null!;
        
        [Inject] private WindowSizeManagerService SizeManager { get; set; } = null!;

        [Parameter] public HomeViewModel? HomeViewModel { get; set; }
        /// <summary>
        /// Defaults to an empty Maybe, so until the parent supplies a model, every call to
        /// ContextViewModel yields no menu.
        /// </summary>
        [Parameter] public IMaybe<ContextualMenuViewModel> ContextMenuModel { get; set; } = Actually.No<ContextualMenuViewModel>();

        /// <summary>
        /// Created lazily once and then reused, so all setter calls feed the same debouncer.
        /// Building a new one on each call would give each call its own delay, and nothing would be
        /// merged.
        /// </summary>
        Action<string>? _debounce;
        /// <summary>
        /// Starts empty, so a render before the first search has finished shows only the empty grid
        /// or list. ExecuteSearch replaces it as a whole.
        /// </summary>
        IReadOnlyCollection<HomeSearchResult> _items = Array.Empty<HomeSearchResult>();
        string _value = string.Empty;
        [Parameter]
        public string? SearchedText
        {
            get => _value;
            // Blazor assigns parameters each time the parent passes them, so this setter can run
            // with unchanged text and still schedule another search.
            set
            {
                _value = value;
                DebounceSearch();
            }
        }

        /// <summary>
        /// Read with a null-forgiving operator in ExecuteSearch, so Provider must be set before the
        /// debounced search fires.
        /// </summary>
        HomeSearchProvider? _provider;
        [Parameter]
        public HomeSearchProvider? Provider
        {
            get => _provider;
            set => _provider = value; 
        }

        /// <summary>
        /// BuildCards sets this to the last card id it hands out, which equals the number of grid
        /// cards rendered. For example, two workflows and one inbox give 3. The list layout does
        /// not update it.
        /// </summary>
        public int TotalNumberOfCards { get; set; } = 0;

        /// <summary>
        /// Stays null until OnInitialized subscribes, and Dispose checks for that.
        /// </summary>
        Guid? _token;
        protected override void OnInitialized()
        {
            _token = SizeManager.Subscribe(OnSizeChange);
            base.OnInitialized();
        }

        /// <summary>
        /// The two breakpoint tests are complementary, so exactly one layout is built. The
        /// breakpoint is read here at render time, which is why OnSizeChange only needs to request
        /// a render.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "Spacing", 0);
            builder.AddComponentParameter(2, "Class", "workflowCardGrid");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                if (SizeManager.CurrentBreakpoint != Breakpoint.Xs)
                    BuildCardGrid(content);
                if (SizeManager.CurrentBreakpoint == Breakpoint.Xs)
                    BuildCardList(content);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds one full-width item holding a row split 1/10/1. The empty MudPaper spacers on
        /// both sides center the cards in the middle ten columns. Sequence numbers are fixed
        /// constants so that diffing can match frames across renders.
        /// </summary>
        void BuildCardGrid(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(4);
            builder.AddComponentParameter(5, "xs", 12);
            builder.AddComponentParameter(6, "sm", 12);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(itemContent =>
            {
                itemContent.OpenComponent<MudGrid>(8);
                itemContent.AddComponentParameter(9, "Spacing", 0);
                itemContent.AddComponentParameter(10, "Justify", Justify.Center);
                itemContent.AddAttribute(11, "ChildContent", (RenderFragment)(gridContent =>
                {
                    gridContent.OpenComponent<MudItem>(12);
                    gridContent.AddComponentParameter(13, "xs", 1);
                    gridContent.AddComponentParameter(14, "sm", 1);
                    gridContent.AddAttribute(15, "ChildContent", (RenderFragment)(spacer =>
                    {
                        spacer.OpenComponent<MudPaper>(16);
                        spacer.CloseComponent();
                    }));
                    gridContent.CloseComponent();
                    // Literal whitespace between grid items, kept as markup text.
                    gridContent.AddMarkupContent(17, "\r\n                ");

                    gridContent.OpenComponent<MudItem>(18);
                    gridContent.AddComponentParameter(19, "xs", 10);
                    gridContent.AddComponentParameter(20, "sm", 10);
                    // BuildCards is passed as a method group, and its frames continue at sequence
                    // 22 through 61. The right spacer then resumes at 62.
                    gridContent.AddAttribute(21, "ChildContent", (RenderFragment)BuildCards);
                    gridContent.CloseComponent();
                    gridContent.AddMarkupContent(62, "\r\n                ");

                    gridContent.OpenComponent<MudItem>(63);
                    gridContent.AddComponentParameter(64, "xs", 1);
                    gridContent.AddComponentParameter(65, "sm", 1);
                    gridContent.AddAttribute(66, "ChildContent", (RenderFragment)(spacer =>
                    {
                        spacer.OpenComponent<MudPaper>(67);
                        spacer.CloseComponent();
                    }));
                    gridContent.CloseComponent();
                }));
                itemContent.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Puts all cards in one container div and numbers them from 1 in result order. Items that
        /// are not a workflow, inbox or inbox task are skipped and use no number, so the ids stay
        /// consecutive. For example, workflow, other, inbox gives ids 1 and 2.
        /// </summary>
        void BuildCards(RenderTreeBuilder builder)
        {
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "workflowCardContainer");
            int cardId = 1;
            // Each iteration reuses the same sequence numbers. This is the normal pattern for
            // loops in a render tree, and it keeps diffing positional.
            foreach (var item in _items)
            {
                if (item.IsWorkflow())
                {
                    // Keeps the value from before the increment, so the div id and WorkflowCardId
                    // carry the same number.
                    int id = cardId;
                    TotalNumberOfCards = cardId;
                    cardId++;
                    builder.OpenElement(24, "div");
                    // The element id matches WorkflowCardId, which links each DOM element to its
                    // card number.
                    builder.AddAttribute(25, "id", id);
                    builder.AddAttribute(26, "style", "display: flex;");
                    builder.OpenComponent<WorkflowItemCard>(27);
                    // Each lambda captures its own iteration's item, so a click runs the command
                    // for that card's result. HomeViewModel must be set by the time a click
                    // happens.
                    builder.AddComponentParameter(28, "OnClick", () => HomeViewModel!.StartSearchResultCommand.Execute(item));
                    builder.AddComponentParameter(29, "OnContextualClick", () => HomeViewModel!.ContextualSearchResultCommand.Execute(item));
                    builder.AddComponentParameter(30, "HasContextualClick", true);
                    builder.AddComponentParameter(31, "Icon", item.Icon);
                    builder.AddComponentParameter(32, "Color", ColorExtensions.ToWebColor(item.ColorCode));
                    builder.AddComponentParameter(33, "Title", item.Title);
                    builder.AddComponentParameter(34, "Description", item.Description);
                    builder.AddComponentParameter(35, "IsPaused", item.IsPaused);
                    builder.AddComponentParameter(36, "WorkflowCardId", id);
                    // Passes the menu model only if this item's workflow matches the menu's
                    // workflow; otherwise the card gets no value.
                    builder.AddComponentParameter(37, "ContextViewModel", ContextViewModel(item));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else if (item.IsInbox())
                {
                    int id = cardId;
                    TotalNumberOfCards = cardId;
                    cardId++;
                    builder.OpenElement(38, "div");
                    builder.AddAttribute(39, "id", id);
                    builder.AddAttribute(40, "style", "display: flex;");
                    builder.OpenComponent<WorkflowInboxCard>(41);
                    builder.AddComponentParameter(42, "OnClick", () => HomeViewModel!.StartSearchResultCommand.Execute(item));
                    builder.AddComponentParameter(43, "Icon", item.Icon);
                    builder.AddComponentParameter(44, "Color", ColorExtensions.ToWebColor(item.ColorCode));
                    builder.AddComponentParameter(45, "Title", item.Title);
                    builder.AddComponentParameter(46, "Amount", item.Amount);
                    builder.AddComponentParameter(47, "WorkflowCardId", id);
                    builder.AddComponentParameter(48, "Description", item.Description);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else if (item.IsInboxTask())
                {
                    int id = cardId;
                    TotalNumberOfCards = cardId;
                    cardId++;
                    builder.OpenElement(49, "div");
                    builder.AddAttribute(50, "id", id);
                    builder.AddAttribute(51, "style", "display: flex;");
                    builder.OpenComponent<WorkflowItemCard>(52);
                    builder.AddComponentParameter(53, "OnClick", () => HomeViewModel!.StartSearchResultCommand.Execute(item));
                    builder.AddComponentParameter(54, "HasContextualClick", false);
                    builder.AddComponentParameter(55, "Icon", item.Icon);
                    builder.AddComponentParameter(56, "Color", ColorExtensions.ToWebColor(item.ColorCode));
                    builder.AddComponentParameter(57, "Title", item.Title);
                    builder.AddComponentParameter(58, "Description", item.Description);
                    builder.AddComponentParameter(59, "IsPaused", item.IsPaused);
                    builder.AddComponentParameter(60, "WorkflowCardId", id);
                    builder.AddComponentParameter(61, "ContextViewModel", ContextViewModel(item));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the extra-small layout as list rows, each followed by a MudDivider. Rows get no
        /// id or card number, and TotalNumberOfCards is not changed here.
        /// </summary>
        void BuildCardList(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudList<WorkflowListItem>>(68);
            builder.AddComponentParameter(69, "ReadOnly", false);
            builder.AddAttribute(70, "ChildContent", (RenderFragment)(listContent =>
            {
                foreach (var item in _items)
                {
                    if (item.IsWorkflow())
                    {
                        listContent.OpenComponent<WorkflowListItem>(71);
                        listContent.AddComponentParameter(72, "OnClick", () => HomeViewModel!.StartSearchResultCommand.Execute(item));
                        listContent.AddComponentParameter(73, "OnContextualClick", () => HomeViewModel!.ContextualSearchResultCommand.Execute(item));
                        listContent.AddComponentParameter(74, "HasContextualClick", true);
                        listContent.AddComponentParameter(75, "Icon", item.Icon);
                        listContent.AddComponentParameter(76, "Color", ColorExtensions.ToWebColor(item.ColorCode));
                        listContent.AddComponentParameter(77, "Title", item.Title);
                        listContent.AddComponentParameter(78, "Description", item.Description);
                        listContent.AddComponentParameter(79, "IsPaused", item.IsPaused);
                        listContent.AddComponentParameter(80, "ContextViewModel", ContextViewModel(item));
                        listContent.CloseComponent();
                        listContent.AddMarkupContent(81, "\r\n                    ");
                        listContent.OpenComponent<MudDivider>(82);
                        listContent.CloseComponent();
                    }
                    else if (item.IsInbox())
                    {
                        listContent.OpenComponent<WorkflowListInbox>(83);
                        listContent.AddComponentParameter(84, "OnClick", () => HomeViewModel!.StartSearchResultCommand.Execute(item));
                        listContent.AddComponentParameter(85, "Icon", item.Icon);
                        listContent.AddComponentParameter(86, "Color", ColorExtensions.ToWebColor(item.ColorCode));
                        listContent.AddComponentParameter(87, "Title", item.Title);
                        listContent.AddComponentParameter(88, "Description", item.Description);
                        listContent.AddComponentParameter(89, "Amount", item.Amount);
                        listContent.CloseComponent();
                        listContent.AddMarkupContent(90, "\r\n                    ");
                        listContent.OpenComponent<MudDivider>(91);
                        listContent.CloseComponent();
                    }
                    else if (item.IsInboxTask())
                    {
                        listContent.OpenComponent<WorkflowListItem>(92);
                        listContent.AddComponentParameter(93, "OnClick", () => HomeViewModel!.StartSearchResultCommand.Execute(item));
                        listContent.AddComponentParameter(94, "HasContextualClick", false);
                        listContent.AddComponentParameter(95, "Icon", item.Icon);
                        listContent.AddComponentParameter(96, "Color", ColorExtensions.ToWebColor(item.ColorCode));
                        listContent.AddComponentParameter(97, "Title", item.Title);
                        listContent.AddComponentParameter(98, "Description", item.Description);
                        listContent.AddComponentParameter(99, "IsPaused", item.IsPaused);
                        listContent.AddComponentParameter(100, "ContextViewModel", ContextViewModel(item));
                        listContent.CloseComponent();
                        listContent.AddMarkupContent(101, "\r\n                    ");
                        listContent.OpenComponent<MudDivider>(102);
                        listContent.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The breakpoint argument is ignored because rendering reads CurrentBreakpoint itself.
        /// InvokeAsync marshals StateHasChanged onto the component's dispatcher, since the service
        /// calls this outside Blazor's own event handling.
        /// </summary>
        void OnSizeChange(Breakpoint breakpoint)
        {
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Called by the debouncer rather than by Blazor, so the re-render is requested through
        /// InvokeAsync. Focus is reset to 0 because the previous focus index referred to the old
        /// result set.
        /// </summary>
        void ExecuteSearch(string search)
        {
            _items = _provider!.Search(search);
            CardFocusState.ChangeCardFocus(0);
            InvokeAsync(StateHasChanged);
        }

        void DebounceSearch()
        {
            // The 250 argument is the debounce delay given to ActionExtensions.Debounce.
            _debounce ??= ActionExtensions.Debounce<string>(ExecuteSearch, 250);
            // Passes the text the setter has just stored.
            _debounce(SearchedText!);
        }

        /// <summary>
        /// The ContextMenuViewModel needs to be based on the current menu item,
        /// otherwise, the ContextualMenu will be shown in a different menu item
        /// </summary>
        /// <param name="menuItem">Workflow for which the Contextual Menu's viewmodel will be extracted from</param>
        IMaybe<ContextualMenuViewModel> ContextViewModel(HomeSearchResult menuItem)
        {
            // Both conditions must hold: a menu model exists, and its workflow equals this item
            // viewed as a workflow. The original ContextMenuModel instance is returned, not a
            // copy.
            return ContextMenuModel.TryGetValue(out var contextModel) && menuItem.AsWorkflow().ValueEquals(contextModel.Workflow)
                ? ContextMenuModel
                : Actually.No<ContextualMenuViewModel>();
        }

        /// <summary>
        /// The token is null if OnInitialized never ran, and then there is nothing to unsubscribe.
        /// </summary>
        public void Dispose()
        {
            if (_token.HasValue) 
                SizeManager.Unsubscribe(_token.Value);
        }
    }
}
