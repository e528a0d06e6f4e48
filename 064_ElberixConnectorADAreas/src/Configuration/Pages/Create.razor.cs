/*
 * Extends the generic configuration creation page for the AD connector. Partner-dependent
 * properties are loaded whenever parameters are set, and during configuration validation each
 * partner's value is saved through the injected repository.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Pages;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;

namespace Elberix.Connector.AD.Areas.Configuration.Pages
{
    public partial class Create : CreateBase<Model.ADConnectorConfiguration>
    {
        [Inject]
        private IPartnerSpecificSettingRepository PartnerSpecificSettingRepository { get; set; } = null!;
        /// <summary>
        /// Starts empty, so validation loops over nothing if it runs before parameters are set.
        /// </summary>
        private List<PartnerDependentProperty> specificValues = new List<PartnerDependentProperty>();

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // Reloaded on every parameter change, replacing the earlier list entirely.
            specificValues = await GetPartnerSpecificProperties();
        }

        protected override async Task<string> OnConfigurationValidationNeeded(CancellationToken cancellationToken)
        {
            await base.OnConfigurationValidationNeeded(cancellationToken);

            foreach (var configParam in specificValues)
            {
                foreach (var partner in configParam.PartnerValues)
                {
                    // Makes one sequential awaited write per partner per element, keyed by the
                    // configuration's Id; for example, 2 elements with 3 partners each make 6
                    // writes.
                    await PartnerSpecificSettingRepository.SetPartnerSpecificSetting(ConnectorConfiguration.Id, configParam.ConfigurationElement, partner.Partner.Id, partner.Value, cancellationToken);
                }
            }

            // Returned once all writes finish; an exception thrown by any write propagates
            // instead.
            return string.Empty;
        }

    }
}
