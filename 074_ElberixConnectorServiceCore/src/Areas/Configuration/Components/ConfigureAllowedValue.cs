/*
 * Loads all partner-specific settings from the repository into a private list each time parameters
 * are set, in a component generic over TConfig.
 */
using Microsoft.AspNetCore.Components;
using Elberix.Connector.Service.Core.Areas.Configuration.Attributes;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Shared.Configuration.Model.Attributes;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UserConfigurableAttribute = Elberix.Connector.Shared.Configuration.Model.Attributes.UserConfigurableAttribute;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Components
{
    public partial class ConfigureAllowedValue<TConfig> : ComponentBase, IDisposable
    {
        [Inject]
        private IPartnerSpecificSettingRepository PartnerSpecificSettingRepository { get; set; }
        /// <summary>
        /// Replaced on each parameter set; the latest one is disposed with the component.
        /// </summary>
        protected CancellationTokenSource cts = new();
        private List<PartnerSpecificSetting> settings;

        protected override async Task OnParametersSetAsync()
        {
            // The base call runs before the load.
            await base.OnParametersSetAsync();

            cts = new CancellationTokenSource();
            // Loads the full list without filtering, so every parameter update re-queries the
            // repository.
            settings = await PartnerSpecificSettingRepository.ListSettings(cts.Token);
        }

        public void Dispose()
        {
            cts?.Dispose();
        }
    }
}
