/*
 * Edits a queue's runtime settings through a view model that holds the retry delay as text. The
 * queue service is either passed in as a parameter or looked up by the queue name in the route,
 * and its current settings are copied into the view model. On a valid submit the view model is
 * converted back and saved through the repository under an internal ad hoc request context. Save
 * failures are caught and shown as an error message instead of propagating.
 */
using Microsoft.AspNetCore.Components;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Management;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
namespace Elberix.Connector.Service.Core.Areas.Queue.UI.Pages
{
    [Route("/areas/queue/runtimesettings/{QueueName}")]
    public partial class QueueRuntimeSettingsDialog
    {
        private CancellationTokenSource cts = new();

        private bool hasFailed = false;

        private string errorMessage = "";

        private bool saveDone = false;

        QueueRuntimeSettingsViewModel Model { get; set; } = new();

        [Inject]
        IQueueRuntimeSettingsRepository MonitoringSettingsRepository { get; set; }

        [Inject]
        Radzen.DialogService DialogService { get; set; }

        [Inject]
        IRequestContextFactory RequestContextFactory { get; set; }

        [Parameter]
        public IQueueService QueueService { get; set; }

        [Inject]
        IQueueServiceManager QueueServiceManager { get; set; }

        /// <summary>The queue its address names, when the dialog is opened as a page.</summary>
        [Parameter]
        public string QueueName { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // A QueueService passed as a parameter takes precedence; otherwise First throws if no
            // registered queue service has exactly this name.
            QueueService ??= QueueServiceManager.QueueServices.First(q => q.Name == QueueName);

            QueueRuntimeSettings runtimeSettings = QueueService.RuntimeSettings;
                
            this.Model = QueueRuntimeSettingsViewModel.FromDomain(runtimeSettings);
            StateHasChanged();
        }

        async Task HandleValidSubmit()
        {
            try
            {
                await MonitoringSettingsRepository.UpdateRuntimeSettingsAsync(Model.ToDomain(), RequestContextFactory.CreateInternalAdHocContext(), cts.Token);
            }
            catch (Exception ex)
            {
                hasFailed = true;
                errorMessage = "Failed to save settings. " + ex.Message;
            }
            finally
            {
                saveDone = true;
                StateHasChanged();
            }
        }


        public void Dispose()
        {
            cts.Cancel();
            cts.Dispose();
        }
    }

    internal class QueueRuntimeSettingsViewModel
    {
        public string QueueName { get; set; }
        public int MaxQueueLength { get; set; }

        public string RetryDelay { get; set; }

        public static QueueRuntimeSettingsViewModel FromDomain(QueueRuntimeSettings domainModel)
        {
            return new QueueRuntimeSettingsViewModel
            {
                QueueName = domainModel.QueueName,
                RetryDelay = domainModel.RetryDelay.ToString(),
                MaxQueueLength = domainModel.MaxQueueLength
            };
        }

        public QueueRuntimeSettings ToDomain()
        {
            // "00:00:02" parses to two seconds, but text that does not parse, such as "5s" or an
            // empty field, becomes 100 milliseconds without any error.
            if(!TimeSpan.TryParse(RetryDelay, out var retrydelay))
            {
                retrydelay = TimeSpan.FromMilliseconds(100);
            };
            return new QueueRuntimeSettings
            {
                MaxQueueLength = MaxQueueLength,
                RetryDelay = retrydelay,
                QueueName = QueueName
            };
        }
    }
}
