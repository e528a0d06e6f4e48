/*
 * Shows the sub-task errands of one errand list in a MudBlazor dialog, building its markup by hand
 * from a SubTaskErrandListViewModel. OnInitialized looks up the list's presenter by ErrandListId
 * and wraps it in the view model. Property changes on the view model trigger re-renders, and its
 * transition event navigates to an execution page. On first render the component imports a scroll
 * script, registers with KeyEventService for Escape, and scrolls to the row stored in
 * ISubTaskItemState. Opening an errand records that row before the view model acts; closing clears
 * the stored state and the presenter, while disposal only unsubscribes and hides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Framework.Util;
using Action = System.Action;


namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs
{
    /// <summary>
    /// Implements IKeyListener so that, while connected, KeyEventService can route key presses to
    /// OnKeyDown.
    /// </summary>
    public class SubTaskDialog : ComponentBase, IAsyncDisposable, IKeyListener
    {
        /// <summary>
        /// Stays null when no presenter was found for ErrandListId; the render fragment and every
        /// handler check for that, so the dialog then shows an empty body.
        /// </summary>
        private SubTaskErrandListViewModel _viewModel;
        /// <summary>
        /// Set on first render by KeyEventService.Connect and used by DisposeAsync to disconnect;
        /// null means no connection was made.
        /// </summary>
        private Guid? _connectionId = null;

        [CascadingParameter]
        public MudDialogInstance MudDialog { get; set; }

        [Inject] private IDialogStrings DialogStrings { get; set; }
        /// <summary>
        /// The same id fetches the presenter in OnInitialized and removes it from ViewInjector in
        /// CloseDialog.
        /// </summary>
        [Parameter] public Guid ErrandListId { get; set; }
        [Inject] private KeyEventService KeyEventService { get; set; }
        [Inject] private IJSRuntime Js { get; set; }
        
        [Inject]
        private ISubTaskItemState SubTaskItemState { get; set; }
        
        [Inject]
        private IDialogViewer DialogViewer { get; set; }
        
        [Inject] private IViewInjector ViewInjector { get; set; }
        [Inject] private INavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Holds the scroll script once OnAfterRenderAsync has loaded it; DisposeAsync disposes it
        /// and resets it to empty, so a second disposal finds nothing to dispose.
        /// </summary>
        private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();

        /// <summary>
        /// Sequence numbers are fixed literals per call site, as Blazor's diffing expects, so a
        /// conditional block such as the Add button keeps the same numbers whether or not it
        /// rendered last time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddComponentParameter(1, "Class", "subTaskDialogContainer");
            builder.AddComponentParameter(2, "DefaultFocus", DefaultFocus.FirstChild);
            // A backdrop click goes through CloseDialog, as do the close button and Escape, so all
            // three run the same cleanup.
            builder.AddComponentParameter(3, "OnBackdropClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialog));
            builder.AddAttribute(4, "DialogContent", (RenderFragment)(content =>
            {
                // Without a view model, the dialog shell renders with no content.
                if (_viewModel == null)
                    return;

                content.OpenElement(5, "div");
                content.AddAttribute(6, "style", "display: flex; align-items: center;");

                content.OpenElement(7, "div");
                content.AddAttribute(8, "class", "subTaskDialogTitle");
                content.OpenComponent<MudText>(9);
                content.AddComponentParameter(10, "Typo", Typo.body1);
                content.AddAttribute(11, "ChildContent", (RenderFragment)(title => title.AddContent(12, _viewModel.Title)));
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(13, "\r\n                ");

                content.OpenElement(14, "div");
                content.AddAttribute(15, "class", "subTaskDialogButtonContainer");
                // CanExecute is checked only during rendering, so the Add button appears or
                // disappears on the next render, which a PropertyChanged event triggers.
                if (_viewModel.OnAdd.CanExecute(null))
                {
                    content.OpenElement(16, "div");
                    content.AddAttribute(17, "style", "margin-right: 4px;");
                    content.OpenComponent<MudButton>(18);
                    content.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickAdd));
                    content.AddComponentParameter(20, "Color", Color.Primary);
                    content.AddComponentParameter(21, "Style", "display: flex; align-items: center; color: #FFFFFF");
                    content.AddComponentParameter(22, "Variant", Variant.Filled);
                    content.AddAttribute(23, "ChildContent", (RenderFragment)(button =>
                    {
                        button.OpenComponent<MudIcon>(24);
                        button.AddComponentParameter(25, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M18 13h-5v5c0 .55-.45 1-1 1s-1-.45-1-1v-5H6c-.55 0-1-.45-1-1s.45-1 1-1h5V6c0-.55.45-1 1-1s1 .45 1 1v5h5c.55 0 1 .45 1 1s-.45 1-1 1z\"/>");
                        button.AddComponentParameter(26, "Class", "subTaskAddErrandButton");
                        button.CloseComponent();
                        button.AddMarkupContent(27, "\r\n                            ");
                        button.OpenComponent<MudText>(28);
                        button.AddComponentParameter(29, "Style", "padding-left: 4px;");
                        button.AddAttribute(30, "ChildContent", (RenderFragment)(text => text.AddContent(31, DialogStrings.Add)));
                        button.CloseComponent();
                    }));
                    content.CloseComponent();
                    content.CloseElement();
                }

                content.OpenComponent<MudIconButton>(32);
                content.AddComponentParameter(33, "Size", Size.Medium);
                content.AddComponentParameter(34, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12 19 6.41z\"/>");
                content.AddComponentParameter(35, "Edge", Edge.Start);
                content.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialog));
                content.AddComponentParameter(37, "Style", "margin-left: auto;");
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
                content.AddMarkupContent(38, "\r\n            ");

                content.OpenElement(39, "div");
                content.AddAttribute(40, "class", "subTaskDialogErrandList");
                // Each errand becomes one outlined button in a div whose id is errand.Index().
                // OpenErrand stores that same index, and OnAfterRenderAsync later hands it to the
                // scroll script.
                foreach (var errand in _viewModel.Errands)
                {
                    content.OpenElement(41, "div");
                    content.AddAttribute(42, "id", errand.Index());
                    content.AddAttribute(43, "class", "subTaskListErrand");
                    content.OpenComponent<MudButton>(44);
                    content.AddComponentParameter(45, "Class", "subtaskItemButton");
                    content.AddComponentParameter(46, "Variant", Variant.Outlined);
                    content.AddComponentParameter(47, "Style", ErrandListItemStyle(errand.IsCompleted()));
                    // foreach gives every iteration its own errand variable, so each lambda opens
                    // the errand it was built for.
                    content.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenErrand(errand)));
                    // Completed errands are disabled, so OpenErrand is reached only for incomplete
                    // ones; their chips are disabled as well.
                    content.AddComponentParameter(49, "Disabled", errand.IsCompleted());
                    content.AddAttribute(50, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenElement(51, "div");
                        item.AddAttribute(52, "style", "display: flex");

                        item.OpenElement(53, "div");
                        // The content narrows to 90% whenever the completion icon or the remove
                        // button is shown, leaving room for that trailing column.
                        item.AddAttribute(54, "style", ErrandListItemContentStyle(IconVisible(errand)));
                        item.AddAttribute(55, "class", "subTaskListItemButton");
                        item.OpenElement(56, "div");
                        item.AddAttribute(57, "style", "display: flex; align-items: center;");
                        item.AddAttribute(58, "class", "subtaskTextContainer");
                        item.OpenComponent<MudText>(59);
                        item.AddComponentParameter(60, "Typo", Typo.body1);
                        item.AddComponentParameter(61, "Style", "text-align: left; font-weight: bold; width: 100%");
                        item.AddAttribute(62, "ChildContent", (RenderFragment)(title => title.AddContent(63, errand.Title())));
                        item.CloseComponent();
                        item.CloseElement();
                        // Each blurb pair renders as "Item1: Item2" in its own chip, e.g. ("A",
                        // "B") shows A: B.
                        foreach (var blurb in errand.Blurbs())
                        {
                            item.OpenComponent<MudChip<string>>(64);
                            item.AddComponentParameter(65, "Variant", (Variant?)Variant.Outlined);
                            item.AddComponentParameter(66, "Style", "background-color: #FFFFFF !important; float: left;");
                            item.AddComponentParameter(67, "Class", "subTaskChipContentOverflow");
                            item.AddComponentParameter(68, "Disabled", errand.IsCompleted());
                            // tabindex -1 keeps the chips out of the keyboard tab order, so
                            // tabbing moves between errand buttons.
                            item.AddComponentParameter(69, "tabindex", "-1");
                            item.AddAttribute(70, "ChildContent", (RenderFragment)(chip =>
                            {
                                chip.OpenComponent<MudText>(71);
                                chip.AddComponentParameter(72, "Typo", Typo.body2);
                                chip.AddComponentParameter(73, "Class", "textOverflowStyle");
                                chip.AddAttribute(74, "ChildContent", (RenderFragment)(text =>
                                {
                                    text.AddContent(75, blurb.Item1);
                                    text.AddContent(76, ": ");
                                    text.AddContent(77, blurb.Item2);
                                }));
                                chip.CloseComponent();
                            }));
                            item.CloseComponent();
                        }
                        item.CloseElement();
                        item.AddMarkupContent(78, "\r\n                                ");

                        item.OpenElement(79, "div");
                        item.AddAttribute(80, "style", "display: flex; margin-left: auto; align-items: center;");
                        if (errand.IsCompleted())
                        {
                            item.OpenComponent<MudIcon>(81);
                            item.AddComponentParameter(82, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M9 16.17L5.53 12.7c-.39-.39-1.02-.39-1.41 0-.39.39-.39 1.02 0 1.41l4.18 4.18c.39.39 1.02.39 1.41 0L20.29 7.71c.39-.39.39-1.02 0-1.41-.39-.39-1.02-.39-1.41 0L9 16.17z\"/>");
                            item.AddComponentParameter(83, "Style", "margin-left: auto;");
                            item.CloseComponent();
                        }
                        if (errand.IsRemovable())
                        {
                            item.OpenComponent<MudIconButton>(84);
                            item.AddComponentParameter(85, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M16 9v10H8V9h8m-1.5-6h-5l-1 1H5v2h14V4h-3.5l-1-1zM18 7H6v12c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7z\"/>");
                            item.AddComponentParameter(86, "Edge", Edge.Start);
                            item.AddComponentParameter(87, "Style", "z-index: 999; margin-left: 4px");
                            // Removal is delegated to the view model, which receives the dialog
                            // viewer and the errand together as one tuple.
                            item.AddComponentParameter(88, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _viewModel.OnRemove.Execute((DialogViewer, errand))));
                            item.CloseComponent();
                        }
                        item.CloseElement();
                        item.CloseElement();
                    }));
                    content.CloseComponent();
                    content.CloseElement();
                }
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // If ViewInjector has no presenter for ErrandListId, no view model is created and no
            // events are subscribed.
            if (ViewInjector.GetErrandListPresenter(ErrandListId).TryGetValue(out var errandListPresenter))
            {
                _viewModel = new SubTaskErrandListViewModel(errandListPresenter);
                _viewModel.TransitionedToExecution += StartExecution;
                _viewModel.PropertyChanged += OnPropertyChanged;
            }

            base.OnInitialized();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // The module import and key connection happen once, after the first render,
                // because JS interop needs the component to be rendered.
                _module = await Js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/ScrollToRow.js");
                _connectionId = KeyEventService.Connect(this, 2);

                if (_module.TryGetValue(out var module) &&  _viewModel != null)
                {
                    // A stored count of 0 makes no script call; e.g. a stored 5 is passed to
                    // ScrollToFragment as the string "5".
                    if (SubTaskItemState.GetNumberOfScrolledRows(_viewModel.Identity) > 0)
                    {
                        await module.InvokeVoidAsync("ScrollToFragment",
                            $"{SubTaskItemState.GetNumberOfScrolledRows(_viewModel.Identity)}");
                    }
                }
                
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        public ValueTask<bool> OnKeyDown(KeyboardEventArgs args, int id = -1)
        {
            // Auto-repeat events from a held key are ignored, so holding Escape triggers
            // CloseDialog once.
            if (args.Repeat) return ValueTask.FromResult(true);
            
            if (args.Key == "Escape")
            {
                CloseDialog();
            }

            // The same true result is returned whether or not the key was acted on.
            return ValueTask.FromResult(true);
        }

        private void OnClickAdd()
        {
            _viewModel?.OnAdd.Execute(null);
        }

        void OpenErrand(Errand errand)
        {
            if (_viewModel != null)
            {
                // The row index is written before OnOpen runs. Unlike CloseDialog, this keeps the
                // state, so the next first render that reads it for this Identity can scroll back
                // to the errand.
                SubTaskItemState.SetVisibility(_viewModel.Identity, false);
                SubTaskItemState.SetNumberOfScrolledRows(_viewModel.Identity, errand.Index());
                _viewModel.OnOpen.Execute(errand);
            }
        }

        /// <summary>
        /// True when the item shows a trailing element: the completion icon or the remove button.
        /// </summary>
        private bool IconVisible(Errand errand) => errand.IsCompleted() || errand.IsRemovable();

        private async void StartExecution(object sender, TransitionedToExecutionViewEventArgs e)
        {
            // The handler is async void because it is an event handler. InvokeAsync moves the work
            // onto the component's synchronization context, which the event's raiser need not be
            // on.
            await InvokeAsync(() =>
            {
                // Job info is set before navigating, so it is already in place when the execution
                // route is reached.
                ViewInjector.SetExecutionJobInfo(e.ExecutionId);
                NavigationManager.Navigate($"execution/{e.ExecutionId}");
            });
        }

        void CloseDialog()
        {
            // Stored state is cleared first, while _viewModel is still at hand; the dialog is then
            // closed and the presenter dropped from ViewInjector.
            if (_viewModel != null)
                SubTaskItemState.Remove(_viewModel.Identity);

            MudDialog.Close();
            ViewInjector.RemoveErrandListPresenter(ErrandListId);
        }

        private async void OnPropertyChanged(object sender, object e)
        {
            // Any property change re-renders the dialog; StateHasChanged must run on the
            // renderer's context, hence InvokeAsync.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Unlike CloseDialog, this only hides the item state and keeps the stored row.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            if (_connectionId != null)
                KeyEventService.Disconnect(_connectionId.Value);
            
            if (_module.TryGetValue(out var module))
            {
                await module.DisposeAsync();
                _module = Actually.No<IJSObjectReference>();
            }

            if (_viewModel != null)
            {
                _viewModel.TransitionedToExecution -= StartExecution;
                _viewModel.PropertyChanged -= OnPropertyChanged;
                SubTaskItemState.SetVisibility(_viewModel.Identity, false);
            }
        }

        /// <summary>
        /// For example, true gives background-color: #f5f5f5 and false gives none; the 86px minimum
        /// height stays the same in both cases.
        /// </summary>
        private string ErrandListItemStyle(bool isCompleted) => 
            $"display: block; background-color: {(isCompleted ? "#f5f5f5" : "none")}; min-height: 86px;";

        /// <summary>
        /// The render code passes IconVisible here: true gives width 90%, false gives 100%.
        /// </summary>
        private string ErrandListItemContentStyle(bool isCompleted) => 
            $"display: block; width: {(isCompleted ? "90%" : "100%")}";
    }
}
