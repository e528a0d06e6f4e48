/*
 * Backs a Blazor configuration page that lists connector configurations in a Radzen grid and lets
 * the user delete one or test its connection. Selecting a row stores it in selectedConfiguration,
 * which both Delete and TestConnection then act on. TestConnection records its outcome in two
 * flags that the page reads. RowSelect clears those flags, so a result belongs only to the row it
 * was run for. The repository, cancellation token source, dialog service and configuration list
 * come from the inherited base page.
 */
using Microsoft.AspNetCore.Components;
using Elberix.Connector.Database.WELTADOR10.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Pages;
using Radzen;
using Radzen.Blazor;
using System.Linq;
using System.Threading.Tasks;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Pages.Dialogs;
using Elberix.Connector.Service.Core.Areas.FlowServer.Model;

namespace Elberix.Connector.Database.WELTADOR10.Areas.Configuration.Pages
{
    [Route("/areas/configuration/")]
    [Route("/areas/configuration/index")]
    public partial class Index : IndexBase<WELTADOR10DatabaseConnectorConfiguration>
    {
        [Inject] private NavigationManager navigationManager { get; set; }
        private RadzenDataGrid<WELTADOR10DatabaseConnectorConfiguration> configurationsGrid;
        private WELTADOR10DatabaseConnectorConfiguration selectedConfiguration;
        private System.Collections.Generic.IList<WELTADOR10DatabaseConnectorConfiguration> selectedConfigurations;
        /// <summary>
        /// SuccessfullyConnected means something only while ConnectionTested is true; with
        /// ConnectionTested false there is no result to show.
        /// </summary>
        private bool ConnectionTested;
        private bool SuccessfullyConnected;

        private async Task RowSelect(WELTADOR10DatabaseConnectorConfiguration partner)
        {
            selectedConfiguration = partner;
            // Clearing the flag stops the previous row's test result from showing against the
            // newly selected row.
            ConnectionTested = false;
            await InvokeAsync(StateHasChanged);
        }

        private async Task Delete()
        {
            await DeleteConfiguration(selectedConfiguration);
            // Reloading from the repository makes the grid match the stored state after the
            // delete.
            Configurations = await ConfigurationRepository.GetAllConfigurationsAsync(cts.Token);

            if (Configurations.Any())
            {
                selectedConfiguration = Configurations.First();
                // The grid's selection list is kept in step with selectedConfiguration as a
                // one-item list holding the first remaining configuration.
                selectedConfigurations = Configurations.Take(1).ToList();
            }
            else
            {
                selectedConfiguration = null;
                selectedConfigurations = null;
            }

            await InvokeAsync(StateHasChanged);
        }

        [Inject]
        protected IConfigurationValidationService<WELTADOR10DatabaseConnectorConfiguration> ConfigurationValidationService { get; set; }

        private async Task TestConnection()
        {
            try
            {
                var dialogModel = new ProgressDialogModel
                {
                    Text = "Testing connection"
                };

                DialogService.Open<ProgressDialog>("Testing...",
                    new System.Collections.Generic.Dictionary<string, object> {{"DialogModel", dialogModel}},
                    new DialogOptions {Width = "450px", Height = "230px"});

                // The shared token lets the page's cancellation source stop a test that is still
                // running.
                var result = await ConfigurationValidationService.TestCredentialsAsync(selectedConfiguration,
                    "local", RequestContextFactory.CreateInternalAdHocContext(), cts.Token);

                SuccessfullyConnected = result.Success;
                ConnectionTested = true;
            }
            catch
            {
                // An exception counts as a finished test, so the failure alert is shown.
                SuccessfullyConnected = false;
                ConnectionTested = true;
            }
            finally
            {
                // Running in finally closes the progress dialog whether the test succeeded, failed
                // or threw, and then re-renders so the outcome appears.
                DialogService.Close();
                StateHasChanged();
            }
        }
    }
}
