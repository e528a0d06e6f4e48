/*
 * Connects the offline page's markup to its view model: UI actions run the view model's commands,
 * and its events trigger re-rendering or open the queue dialog. Setup subscribes to those events
 * and Dispose removes them.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Home
{
	public partial class OfflineView : IDisposable
	{
		[Inject] private IDialogService DialogService { get; set; } = default!;
        [Inject] private IDateTimeStrings DateTimeStrings { get; set; } = default!;
		[Inject] private IOfflineViewStrings OfflineViewStrings { get; set; } = default!;
		[Inject] private ElbeRix.Flow.Client.Presenter.Home.Offline.IOfflineView OfflineViewModel { get; set; } = default!;

		private OfflineViewModel? _viewModel;

		protected override async Task OnInitializedAsync()
        {
			// The cast throws if the injected service is not an OfflineViewModel, which exposes
			// the commands and events used below.
			_viewModel = (OfflineViewModel) this.OfflineViewModel;

			_viewModel.PropertyChanged += StateChanged;
			_viewModel.OnOpenQueueView += OpenQueueView;
			await base.OnInitializedAsync();
		}

		private void DownloadSuitcase(Suitcase suitcase)
        {
			// The null-conditional makes this a no-op before initialization stores the view model.
			_viewModel?.DownloadSuitCaseCmd.Execute(suitcase);
        }

        private void DownloadAllSuitcases()
        {
			_viewModel?.DownloadSuitCasesCmd.Execute(null);
        }

        private void OpenGroup(string groupId)
        {
			_viewModel?.OpenGroupCmd.Execute(groupId);
		}

		private void OpenQueueView(object? sender, OnOpenOfflineQueueViewEventArgs e)
        {
			// The keys must match the dialog's parameter names, and the callback reports the
			// dialog's closing to the view model.
			var parameters = new DialogParameters
			{
				{ "OfflineQueueViewModel", _viewModel?.OfflineQueueViewModel },
				{ "DialogClosedEvent", new Action(() => { _viewModel?.ClosedQueueView(); })}
			};
			var options = new DialogOptions { CloseButton = true };
			DialogService.Show<OfflineGroupDialog>(string.Empty, parameters, options);
        }

        private void StateChanged(object? b, EventArgs  __)
        {
            // InvokeAsync moves the re-render onto the renderer's context, because the event may
            // be raised from another thread.
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            if (_viewModel is not null)
            {
                // Unsubscribing stops the view model from calling into this component after
                // disposal.
                _viewModel.PropertyChanged -= StateChanged;
                _viewModel.OnOpenQueueView -= OpenQueueView;
            }
        }
    }
}
