/*
 * Admin page that lists partners and connector configurations and lets an admin grant or revoke
 * one partner's access to one configuration. OnParametersSetAsync loads partners once and reloads
 * configurations on every parameter set. The two selection handlers store the chosen partner and
 * configuration, and both must be set before EnableConfiguration or DisableConfiguration runs,
 * since their confirm texts read both names. Each of those sets or adds a
 * ConfigurationAuthorization, sends the whole partner through UpdatePartner, shows a failure
 * dialog on exception, then clears the partner selection and re-renders.
 */
using Microsoft.AspNetCore.Components;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.FlowServer.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Pages.Dialogs;
using Radzen;
using Radzen.Blazor;

namespace Elberix.Connector.Service.Core.Areas.Admin.UI.Pages;

[Microsoft.AspNetCore.Authorization.Authorize(Policy = "IsAdmin")]
[Route("/areas/admin/index")]
public sealed partial class Index : ComponentBase, IDisposable
{
    /// <summary>
    /// Token source passed to the partner service calls on this page and disposed together with the
    /// page.
    /// </summary>
    private readonly CancellationTokenSource cts = new();

    private RadzenTabs tabControl;
    [Inject] DialogService DialogService { get; set; }
    [Inject] IBasicConfigurationSupportService BasicConfigurationSupportService { get; set; }
    [Inject] IPartnerManagementQueueService PartnerManagementQueueService { get; set; }

    /// <summary>
    /// Stays null until the first parameter set, then keeps the list it loaded there.
    /// </summary>
    private IReadOnlyCollection<IPartner> allPartners = null;
    List<ConnectorConfigurationSlim> allConfigurationSlims;
    private int TabsSelectedIndex { get; set; }

    ConnectorConfigurationSlim selectedConfig;
    private IPartner SelectedPartnerForConfigurationMapping { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        // The ??= fetches partners only when the field is still null, so later parameter sets
        // reuse the first list.
        allPartners ??= await PartnerManagementQueueService.ListPartners(cts.Token);
        // Configurations are listed in the context of the internal partner, with
        // CancellationToken.None, so this call does not use the page's token source.
        allConfigurationSlims = await BasicConfigurationSupportService.ListConfigurations(new RequestContext {Partner = Areas.Partner.Model.Partner.InternalPartner}, CancellationToken.None);
    }

    private void PartnerForConfigurationMappingSelected(IPartner partner)
    {
        this.SelectedPartnerForConfigurationMapping = partner;
    }

    private async Task TabPageChanged(int index)
    {
        // Loads configurations for tab index 1 only when the list is still null; if
        // OnParametersSetAsync already filled it, switching tabs triggers no request.
        if (index == 1 && allConfigurationSlims == null)
        {
            allConfigurationSlims = await BasicConfigurationSupportService.ListConfigurations(new RequestContext {Partner = Areas.Partner.Model.Partner.InternalPartner}, CancellationToken.None);
        }
    }

    private void ConfigurationSelected(ConnectorConfigurationSlim configurationSlim)
    {
        this.selectedConfig = configurationSlim;
    }

    private async Task EnableConfiguration()
    {
        if (await DialogService.Confirm($"Are you sure you want to let '{SelectedPartnerForConfigurationMapping.Name}', have access to the configuration '{selectedConfig.Name}'?") == true)
        {
            // Entries are matched by ConfigurationId, so an existing entry is updated in place
            // instead of being added again; for example, an entry for config A with UsageAllowed
            // false becomes true.
            var foundConfigAuthorization = SelectedPartnerForConfigurationMapping.ConfigurationAuthorizations.FirstOrDefault(c => c.ConfigurationId == this.selectedConfig.Id);
            if (foundConfigAuthorization != null)
            {
                foundConfigAuthorization.UsageAllowed = true;
            }
            else
            {
                SelectedPartnerForConfigurationMapping.ConfigurationAuthorizations.Add(
                    new ConfigurationAuthorization()
                    {
                        ConfigurationId = selectedConfig.Id,
                        UsageAllowed = true
                    });
            }

            try
            {
                // Sends the whole partner object, including its edited authorization list, not
                // just the one changed entry.
                await PartnerManagementQueueService.UpdatePartner(SelectedPartnerForConfigurationMapping, cts.Token);
            }
            catch (Exception e)
            {
                await DialogService.OpenAsync<GenericDialog>("Failed", new Dictionary<string, object>
                {
                    {
                        "DialogModel", new GenericDialogModel()
                        {
                            Text = $"Operation failed.\r\n\r\n{e.Message}"
                        }
                    }
                }, new DialogOptions
                {
                    Width = "450px",
                    Height = "230px"
                });
            }
            finally
            {
                // Runs whether or not the update threw.
                DialogService.Close();
            }

            // Only the partner selection is cleared; the chosen configuration stays selected for
            // the next mapping.
            this.SelectedPartnerForConfigurationMapping = null;
            // InvokeAsync runs StateHasChanged on the component's renderer context after the
            // awaited calls.
            await InvokeAsync(StateHasChanged);
        }
    }

    private async Task DisableConfiguration()
    {
        // Same flow as EnableConfiguration, but writes UsageAllowed false; when the partner has no
        // entry for the configuration, an explicit false entry is added instead of leaving the
        // list unchanged.
        if (await DialogService.Confirm($"Are you sure you want to no longer let '{SelectedPartnerForConfigurationMapping.Name}', have access to the configuration '{selectedConfig.Name}'?") == true)
        {
            var foundConfigAuthorization = SelectedPartnerForConfigurationMapping.ConfigurationAuthorizations.FirstOrDefault(c => c.ConfigurationId == this.selectedConfig.Id);
            if (foundConfigAuthorization != null)
            {
                foundConfigAuthorization.UsageAllowed = false;
            }
            else
            {
                SelectedPartnerForConfigurationMapping.ConfigurationAuthorizations.Add(
                    new ConfigurationAuthorization()
                    {
                        ConfigurationId = selectedConfig.Id,
                        UsageAllowed = false
                    });
            }

            try
            {
                await PartnerManagementQueueService.UpdatePartner(SelectedPartnerForConfigurationMapping, cts.Token);
            }
            catch (Exception e)
            {
                await DialogService.OpenAsync<GenericDialog>("Failed", new Dictionary<string, object>
                {
                    {
                        "DialogModel", new GenericDialogModel()
                        {
                            Text = $"Operation failed.\r\n\r\n{e.Message}"
                        }
                    }
                }, new DialogOptions
                {
                    Width = "450px",
                    Height = "230px"
                });
            }
            finally
            {
                DialogService.Close();
            }

            this.SelectedPartnerForConfigurationMapping = null;
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Disposes the token source and the tab control when the page is torn down.
    /// </summary>
    public void Dispose()
    {
        cts?.Dispose();
        tabControl?.Dispose();
    }
}
