/*
 * Shows a grid row's detail view inside a MudBlazor dialog. On init it asks the view injector for
 * the row's presenter, builds a view model from it and subscribes to its close and property-change
 * events. After the first render it registers with the key event service and imports a JS module
 * that hides body scrolling. DisposeAsync undoes all three steps.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid;
using ElbeRix.Flow.Client.SharedWebComponents.Components.CustomMenuSelection;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Grid;

public partial class GridAddRowDetail(): ComponentBase, IAsyncDisposable, IKeyListener
{
    [CascadingParameter]
    private MudDialogInstance? Dialog { get; set; }

    [Parameter]
    public GridInstanceId InstanceId { get; set; }

    [Parameter]
    public GridRowId RowId { get; set; }
    
    [Inject]
    private IJSRuntime Js { get; set; }
    
    [Inject]
    private KeyEventService KeyEventService { get; set; }

    [Inject]
    private IDialogViewer DialogViewer { get; set; }

    [Inject]
    private IGridStrings GridStrings { get; set; }
    
    [Inject]
    private IViewInjector ViewInjector { get; set; }
    
    private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();
    
    private GridDetailViewModel? _viewModel;

    private Guid? _connectionId;
    /// <summary>
    /// Index of the first column that is not a static cell, or -1 when there is none or no
    /// presenter was found.
    /// </summary>
    private Int32 _firstInput = -1;
    
    protected override void OnInitialized()
    {
        base.OnInitialized();

        // With no presenter, _viewModel stays null and _firstInput stays -1.
        ViewInjector.GetGridDetailPresenter(RowId).IfSome(presenter =>
        {
            _viewModel = new GridDetailViewModel(RowId, presenter);
            _viewModel.OnCloseView += CloseDetailView;
            _viewModel.PropertyChanged += OnPropertyChanged;
            
            // For example, columns [static, text, static] give 1, and all-static columns give -1.
            _firstInput = _viewModel.ColumnViewModels.Any()
                ? _viewModel.ColumnViewModels.FirstIndexOrNone(x => x is not GridStaticCellViewModel).Otherwise(() => -1)
                : -1;
        });
    }
    
    protected override async Task OnAfterRenderAsync(Boolean firstRender)
    {
        if (firstRender)
        {
            // Runs only on the first render, and the returned id is kept so DisposeAsync can
            // disconnect this listener.
            _connectionId = KeyEventService.Connect(this, 2);
            
            // The module reference is kept so DisposeAsync can show the body again.
            _module = await Js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/ShowBodyScroll.js");

            if (_module.TryGetValue(out var m))
            {
                await m.InvokeAsync<Boolean>("SetBodyCss", "webClientBody", "hide");
            }
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    public ValueTask<Boolean> OnKeyDown(KeyboardEventArgs args, Int32 id = -1)
    {
        // Repeated key events are ignored, so holding Escape triggers Cancel only once.
        if (args.Repeat)
        {
            return ValueTask.FromResult(true);
        }

        if (args.Key == "Escape")
        {
            Cancel();
        }

        return ValueTask.FromResult(true);
    }

    private Task<IEnumerable<GridValueListCellViewModel.ListItem>> FilterValueList(GridValueListCellViewModel cellViewModel, String value, Boolean firstSearch)
    {
        // The first search or empty text returns every item; otherwise items match on a
        // case-insensitive substring of Value, so "ab" matches "Cab", and items with a null Value
        // never match.
        if (String.IsNullOrEmpty(value) || firstSearch)
        {
            return Task.FromResult(cellViewModel.Items.AsEnumerable());
        }

        return Task.FromResult<IEnumerable<GridValueListCellViewModel.ListItem>>(cellViewModel.Items.Where(e => e.Value?.Contains(value, StringComparison.InvariantCultureIgnoreCase) ?? false));
    }

    private void CloseDetailView(Object? s, EventArgs e)
    {
        Dialog?.Close(DialogResult.Ok(true));
    }

    private void Add()
    {
        Dialog?.Close(DialogResult.Ok(true));
    }

    /// <summary>
    /// Changes to IsBusy cause no re-render; other changes re-render through InvokeAsync so
    /// StateHasChanged runs on the renderer's context.
    /// </summary>
    private async void OnPropertyChanged(Object? b, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(GridDetailViewModel.IsBusy))
        {
            return;
        }

        await InvokeAsync(StateHasChanged);
    }

    private void Cancel()
    {
        // Only a new row is deleted, via the view model's command with the dialog viewer; an
        // existing row is left as it is.
        if (_viewModel?.IsNew ?? false)
        {
            _viewModel.DeleteRowCommand.Execute(DialogViewer);
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (_module.TryGetValue(out var m))
        {
            await m.InvokeAsync<Boolean>("SetBodyCss", "webClientBody", "show");
            await m.DisposeAsync();
            // Cleared so a second DisposeAsync call does not call into the disposed module.
            _module = Actually.No<IJSObjectReference>();
        }

        if (_viewModel != null)
        {
            _viewModel.OnCloseView -= CloseDetailView;
            _viewModel.PropertyChanged -= OnPropertyChanged;
        }
        
        if (_connectionId != null)
        {
            KeyEventService.Disconnect(_connectionId.Value);
        }
    }
}
