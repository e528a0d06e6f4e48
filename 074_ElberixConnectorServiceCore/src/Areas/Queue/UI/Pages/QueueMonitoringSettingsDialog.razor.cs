/*
 * Loads the monitoring settings for the queue named in the route into an editable model, keeps
 * that model in step with update events the repository raises for the same queue, and saves it on
 * a valid submit. The event handler added in OnParametersSetAsync is removed in Dispose, where the
 * token shared by the load and save calls is also cancelled.
 */
using Microsoft.AspNetCore.Components;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;

namespace Elberix.Connector.Service.Core.Areas.Queue.UI.Pages
{
    [Route("/areas/queue/monitorsettings/{QueueName}")]
    public partial class QueueMonitoringSettingsDialog : IDisposable
    {
        /// <summary>
        /// Shared by the load and save calls and cancelled on dispose, so repository calls still
        /// pending see cancellation.
        /// </summary>
        private CancellationTokenSource cts = new();

        private bool hasFailed = false;

        private string errorMessage = "";

        private bool saveDone = false;

        QueueMonitoringSettings Model { get; set; } = new();


        [Inject]
        IQueueMonitoringSettingsRepository MonitoringSettingsRepository { get; set; }


        [Inject]
        Radzen.DialogService DialogService { get; set; }

        [Parameter]
        public string QueueName { get; set; }


        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // OnParametersSetAsync runs again whenever parameters change, so a new QueueName in
            // the route reloads the model.
            this.Model = await MonitoringSettingsRepository.GetMonitoringSettingsByQueueNameAsync(QueueName, cts.Token);

            // subscribe to update events form the monitoring - to handle the case where logging starts while
            // we are viewing these settings
            MonitoringSettingsRepository.QueueMonitoringUpdated += MonitoringSettingsRepositoryQueueMonitoringUpdated;

            StateHasChanged();
        }

        private void MonitoringSettingsRepositoryQueueMonitoringUpdated(object sender, QueueMonitoringSettings updatedModel)
        {
            // Only events for this dialog's queue replace the model; the name comparison is exact
            // and case-sensitive, and events for any other queue are dropped.
            if (updatedModel?.QueueName != QueueName)
            {
                return;
            }
            this.Model = updatedModel;
            StateHasChanged();
        }

        async Task HandleValidSubmit()
        {
            try
            {
                await MonitoringSettingsRepository.UpdateMonitoringSettingsAsync(this.Model, cts.Token);
            }
            catch (Exception ex)
            {
                hasFailed = true;
                errorMessage = "Failed to save settings. " + ex.Message;
            }
            finally
            {
                // saveDone is set whether or not the update threw, so the page can show an
                // outcome; hasFailed and errorMessage tell success from failure.
                saveDone = true;
                StateHasChanged();
            }
        }

        public void Dispose()
        {
            MonitoringSettingsRepository.QueueMonitoringUpdated -= MonitoringSettingsRepositoryQueueMonitoringUpdated;
            cts.Cancel();
            cts.Dispose();
        }

    }
}
