/*
 * Shows a partner's name as plain text: each time PartnerId is set, the name is loaded through the
 * injected queue service and stored in partnerName, which BuildRenderTree then renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Service.Core.Areas.Partner.Services;

namespace Elberix.Connector.Service.Core.Areas.Workflows.UI.Components
{
    public class SourcePartnerComponent : ComponentBase, IDisposable
    {
        [Inject]
        private IPartnerManagementQueueService PartnerManagementQueueService { get; set; } = null!;

        private string partnerName = "";
        /// <summary>
        /// The token from this source is passed to each partner lookup, and the source is disposed
        /// together with the component.
        /// </summary>
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        [Parameter]
        public Guid PartnerId { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            var partner = await PartnerManagementQueueService.GetPartnerById(PartnerId, cts.Token);
            // A null result shows the fallback text instead of a name.
            partnerName = partner != null ? partner.Name : "Unknown source";
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddContent(0, partnerName);
        }

        public void Dispose()
        {
            cts?.Dispose();
        }
    }
}
