/*
 * Blazor settings panel for editing, per partner, the HTTP poll timeout of the endpoint that
 * matches the given worker manager's EndpointKind. OnParametersSetAsync loads all partners and
 * copies each current timeout into an editable string. BuildRenderTree shows one text box per
 * partner, bound to that string, plus a Save button. SaveTimeoutsOnPartner parses the strings
 * back, writes each partner through the partner management queue service and reports each outcome
 * as a notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Radzen;
using Radzen.Blazor;

namespace Elberix.Connector.Service.Core.Areas.Runtime.UI.Components;

public class HttPollSettings : ComponentBase, IDisposable
{
    /// <summary>
    /// Token passed to the partner service calls; it is disposed with the component.
    /// </summary>
    private readonly CancellationTokenSource cts = new();
    /// <summary>
    /// Null until the partners are loaded; BuildRenderTree shows a loading message while it is
    /// null.
    /// </summary>
    private List<PartnerWithTimeout> partnerWithTimeouts;

    [Parameter]
    public HttpWorkerManagerServiceBase WorkerManager { get; set; }

    [Inject]
    private IPartnerManagementQueueService PartnerManagementQueueService { get; set; }

    [Inject]
    private NotificationService NotificationService { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        var partners = await this.PartnerManagementQueueService.ListPartners(this.cts.Token);
        // Timeouts are kept as invariant-culture text so the text box can hold any input. A
        // 90-second timeout becomes "90", and a partner without a matching endpoint shows "100".
        this.partnerWithTimeouts = partners.Select(p =>
        {
            return new PartnerWithTimeout
            {
                Partner = p,
                TotalSeconds = p.HttpPoll.Endpoints.FirstOrDefault(ep =>
                    ep.EndpointKind == this.WorkerManager.EndpointKind)
                    ?.PollTimeout.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? "100"
            };
        }).ToList();
    }

    private async Task SaveTimeoutsOnPartner()
    {
        foreach (var partnerWithTimeout in this.partnerWithTimeouts)
        {
            // Text that is not a whole number, such as "1.5" or "abc", is rejected for that
            // partner only, and the loop moves on to the next one.
            if (int.TryParse(partnerWithTimeout.TotalSeconds, out var seconds))
            {
                var partner =
                    partnerWithTimeout.Partner.HttpPoll.Endpoints.FirstOrDefault(ep =>
                        ep.EndpointKind == this.WorkerManager.EndpointKind);
                // A missing matching endpoint stops the whole save: partners earlier in the list
                // are already saved and later ones are left untouched.
                if (partner is null)
                {
                    this.NotificationService.Notify(NotificationSeverity.Error,
                        partnerWithTimeout.Partner.Name + " not updated. Something wrong with setup of connector",
                        "", 3000);
                    return;
                }

                // Changes the endpoint object inside the partner in place, then sends the whole
                // partner to the service.
                partner.PollTimeout = TimeSpan.FromSeconds(seconds);
                await this.PartnerManagementQueueService.UpdatePartner(partnerWithTimeout.Partner, this.cts.Token);
                this.NotificationService.Notify(NotificationSeverity.Info,
                    partnerWithTimeout.Partner.Name + " updated", "", 3000);
            }
            else
            {
                this.NotificationService.Notify(NotificationSeverity.Error,
                    partnerWithTimeout.Partner.Name + " not updated. " + partnerWithTimeout.TotalSeconds +
                    " is not valid.", "", 3000);
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (this.partnerWithTimeouts == null)
        {
            builder.AddMarkupContent(0, "<em>loading...</em>");
            return;
        }

        foreach (var partnerWithTimeout in this.partnerWithTimeouts)
        {
            // The same sequence numbers are reused on every pass of the loop, as Blazor's diffing
            // expects for repeated content.
            builder.OpenElement(1, "p");
            builder.OpenElement(2, "h5");
            builder.AddContent(3, partnerWithTimeout.Partner.Name);
            builder.CloseElement();
            builder.AddMarkupContent(4, "<label class=\"m-1\">Poll timeout (s) (default 100):</label>");
            builder.OpenComponent<RadzenTextBox>(5);
            builder.AddComponentParameter(6, "Value", partnerWithTimeout.TotalSeconds);
            // ValueChanged and ValueExpression together bind the text box both ways to this row's
            // TotalSeconds, so edits land in the list that SaveTimeoutsOnPartner reads.
            builder.AddComponentParameter(7, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => partnerWithTimeout.TotalSeconds = value));
            builder.AddComponentParameter(8, "ValueExpression",
                (Expression<Func<string>>)(() => partnerWithTimeout.TotalSeconds));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(9, "<hr><br>");
        }

        builder.OpenComponent<RadzenButton>(10);
        builder.AddComponentParameter(11, "ButtonType", ButtonType.Button);
        builder.AddComponentParameter(12, "Icon", "save");
        builder.AddComponentParameter(13, "Text", "Save");
        builder.AddComponentParameter(14, "ButtonStyle", ButtonStyle.Light);
        builder.AddComponentParameter(15, "Class", "m-1");
        builder.AddComponentParameter(16, "Click",
            EventCallback.Factory.Create<MouseEventArgs>(this, this.SaveTimeoutsOnPartner));
        builder.CloseComponent();
    }

    /// <inheritdoc />
    public void Dispose() => this.cts?.Dispose();

    private class PartnerWithTimeout
    {
        public IPartner Partner { get; set; }
        public string TotalSeconds { get; set; }
    }
}
