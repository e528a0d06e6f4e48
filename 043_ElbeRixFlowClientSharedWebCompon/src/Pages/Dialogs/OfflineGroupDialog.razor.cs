/*
 * Shows the offline transaction queue in a dialog that re-renders whenever the queue view model
 * reports a property change. OnInitialized subscribes to PropertyChanged when a view model was
 * passed, and Dispose unsubscribes using the parameter's current value. Closing cancels the
 * MudBlazor dialog and then calls DialogClosedEvent. GroupItemIcon maps each transaction status to
 * inline SVG markup for its icon.
 */
using System;
using System.ComponentModel;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using ElbeRix.Flow.Client.SharedWebComponents.Pages;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;

public partial class OfflineGroupDialog : ComponentBase, IDisposable
{
    [Inject] private IOfflineViewStrings OfflineViewStrings { get; set; } = null!;
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = null!;

    [Parameter]
    public IMaybe<OfflineQueueViewModel> OfflineQueueViewModel { get; set; } = Actually.No<OfflineQueueViewModel>();

    [Parameter]
    public Action DialogClosedEvent { get; set; } = null!;

    protected override void OnInitialized()
    {
        if (OfflineQueueViewModel.TryGetValue(out var viewModel))
        {
            viewModel.PropertyChanged += OnPropertyChanged;
        }
    }

    private void OnPropertyChanged(
        object? sender,
        PropertyChangedEventArgs e)
    {
        // InvokeAsync runs the re-render on the component's renderer context. PropertyChanged may
        // be raised outside that context, where calling StateHasChanged directly can throw.
        InvokeAsync(StateHasChanged);
    }

    private void CloseDialog()
    {
        // The dialog is cancelled before the callback runs, and the null-conditional call lets the
        // DialogClosedEvent parameter be left unset.
        MudDialog.Cancel();
        DialogClosedEvent?.Invoke();
    }

    public string GroupItemIcon(TransactionStatus status)
    {
        // Each known status returns inner SVG elements rather than a full svg tag; any other value
        // yields an empty string, so no icon is drawn.
        switch (status)
        {
            case TransactionStatus.Failed:
                return "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-2h2v2zm0-4h-2V7h2v6z\"/>";
            case TransactionStatus.Processing:
                return "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M12,20c-4.41,0-8-3.59-8-8s3.59-8,8-8s8,3.59,8,8S16.41,20,12,20 M12,22c5.52,0,10-4.48,10-10c0-5.52-4.48-10-10-10 C6.48,2,2,6.48,2,12C2,17.52,6.48,22,12,22L12,22z M11,12l0,3c0,0.55,0.45,1,1,1h0c0.55,0,1-0.45,1-1l0-3h1.79 c0.45,0,0.67-0.54,0.35-0.85l-2.79-2.79c-0.2-0.2-0.51-0.2-0.71,0l-2.79,2.79C8.54,11.46,8.76,12,9.21,12H11z\"/></g>";
            case TransactionStatus.Sent:
                return "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8zm3.88-11.71L10 14.17l-1.88-1.88c-.39-.39-1.02-.39-1.41 0-.39.39-.39 1.02 0 1.41l2.59 2.59c.39.39 1.02.39 1.41 0L17.3 9.7c.39-.39.39-1.02 0-1.41-.39-.39-1.03-.39-1.42 0z\"/>";
            case TransactionStatus.None:
                return "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11.99 2C6.47 2 2 6.48 2 12s4.47 10 9.99 10C17.52 22 22 17.52 22 12S17.52 2 11.99 2zM12 20c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8zm-.22-13h-.06c-.4 0-.72.32-.72.72v4.72c0 .35.18.68.49.86l4.15 2.49c.34.2.78.1.98-.24.21-.34.1-.79-.25-.99l-3.87-2.3V7.72c0-.4-.32-.72-.72-.72z\"/>";
            default:
                return string.Empty;
        }
    }

    public void Dispose()
    {
        // If no view model was passed, nothing was subscribed and nothing is removed here.
        if (OfflineQueueViewModel.TryGetValue(out var viewModel))
        {
            viewModel.PropertyChanged -= OnPropertyChanged;
        }
    }
}
