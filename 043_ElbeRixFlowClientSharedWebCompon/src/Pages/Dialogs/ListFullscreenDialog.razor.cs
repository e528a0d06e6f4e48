/*
 * Shows a presenter's list selection in a MudBlazor dialog and drives it from the keyboard. On
 * initialization it looks up the presenter for InstanceId, wraps it in a view model and closes
 * itself when that model raises Closed. After the first render it registers with KeyEventService.
 * OnKeyDown then moves a focus index between the prompt search field (index 0) and the list items
 * (1 up to the item count) through the two child controls, and Escape closes the dialog. Dispose
 * removes the Closed subscription and the key registration.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using MudBlazor.Interfaces;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionFullscreen;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;

public partial class ListFullscreenDialog : ComponentBase, IKeyListener, IDisposable
{
    private ListSelectionListViewModel? _viewModel;
    private ListSelectionControl? _listSelectionControl;
    private ListSelectionListPromptControl? _listSelectionListPromptControl;
    /// <summary>
    /// Focus position: 0 is the prompt search field, and list items run from 1 up to the item
    /// count.
    /// </summary>
    private int _focusItemId;
    private Guid? _connectionId;

    [Inject]
    private KeyEventService KeyEventService { get; set; } = null!;

    [Inject]
    private IViewInjector ViewInjector { get; set; } = null!;

    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = null!;

    [Parameter]
    [EditorRequired]
    public ListSelectionInstanceId InstanceId { get; set; } = null!;

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // If no presenter is found, _viewModel stays null; SwitchFocusedListItem then only clamps
        // to 1 and Dispose skips the unsubscribe.
        if (ViewInjector.GetListPresenter(InstanceId)
            .TryGetValue(out var presenter))
        {
            _viewModel = new ListSelectionListViewModel(
                presenter,
                Presenter.Fun.Nop);
            _viewModel.Closed += Close;
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Registration waits for the first render, and the returned id is kept so Dispose can
            // disconnect; a component disposed before its first render has nothing to disconnect.
            _connectionId = KeyEventService.Connect(this, 2);
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    public ValueTask<bool> OnKeyDown(KeyboardEventArgs args, int id = -1)
    {
        if (args.Repeat)
        {
            return new ValueTask<bool>(true);
        }

        // A caller-supplied id (the default -1 means none) sets the focus position before the key
        // is handled, so Ctrl+arrow steps from the item that raised the event.
        if (id != -1)
        {
            _focusItemId = id;
        }

        // Single-character keys are lowercased so Shift or Caps Lock still match "f"; named keys
        // such as "ArrowUp" are compared as they are.
        switch (args.Key.Length == 1 ? args.Key.ToLower() : args.Key)
        {
            case "f" when args.AltKey && args.CtrlKey:
            {
                _focusItemId = 0;
                var promptControl = _listSelectionListPromptControl;
                promptControl?.FocusPromptSearchField();
                break;
            }
            case "ArrowUp" when args.CtrlKey:
                SwitchFocusedListItem(-1);
                break;
            case "ArrowDown" when args.CtrlKey:
                SwitchFocusedListItem(1);
                break;
            case "Escape":
                MudDialog.Close();
                break;
        }

        return new ValueTask<bool>(true);
    }

    public void SwitchFocusedListItem(int value)
    {
        _focusItemId += value;
        // Comparing with a null count is false, so without a view model only the lower clamp
        // applies. With 5 items, 5 + 1 = 6 becomes 5; from the search field, 0 - 1 = -1 becomes 1,
        // so the search field is reached only through Ctrl+Alt+F.
        if (_focusItemId >= _viewModel?.Items.Count)
        {
            _focusItemId = (_viewModel?.Items.Count).GetValueOrDefault();
        }

        if (_focusItemId < 1)
        {
            _focusItemId = 1;
        }

        var listSelectionControl = _listSelectionControl;
        listSelectionControl?.FocusItem(_focusItemId)
            .CatchAndLog();
    }

    private void Close(
        object? sender,
        EventArgs args)
    {
        MudDialog.Close();
    }

    public void Dispose()
    {
        if (_viewModel is not null)
        {
            _viewModel.Closed -= Close;
        }

        if (_connectionId.HasValue)
        {
            KeyEventService.Disconnect(_connectionId.Value);
        }
    }

    private void ForceRender()
    {
        ((IMudStateHasChanged)MudDialog)?.StateHasChanged();
    }
}
