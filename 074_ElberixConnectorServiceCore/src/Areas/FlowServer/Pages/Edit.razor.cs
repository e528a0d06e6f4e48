/*
 * Renders an edit page for a registered flow server and saves its credentials and configuration
 * permissions. OnParametersSetAsync loads the partner and all configurations, builds a FlowServer
 * form model and preselects the configurations the partner may use. On submit, HandleValidSubmit
 * first posts a throwaway configuration-change message with the form's credentials to test them.
 * If the test is not rejected as unauthorized, it writes the credentials and the grid selection
 * back to the partner and saves it. The UpdateDone and HasFailed flags drive what the hand-built
 * render tree shows, including the redirect after a save, and one token source cancels all service
 * calls when the page is disposed.
 */
#pragma warning disable 1591

namespace Elberix.Connector.Service.Core.Areas.FlowServer.Pages
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Elberix.Connector.Runtime.Services;
    using Elberix.Connector.Shared.Configuration;
    using Elberix.Connector.Service.Core.Areas.Configuration.Model;
    using Elberix.Connector.Service.Core.Areas.Configuration.Services;
    using Elberix.Connector.Service.Core.Areas.Configuration.Util;
    using Elberix.Connector.Service.Core.Areas.FlowServer.Model;
    using Elberix.Connector.Service.Core.Areas.Partner.Model;
    using Elberix.Connector.Service.Core.Areas.Partner.Services;
    using Elberix.Connector.Service.Core.Areas.Runtime;
    using Elberix.Connector.Service.Core.Pages.Dialogs;
    using Radzen;
    using Radzen.Blazor;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    [Route("/areas/flowserver/edit/{serverId:guid}")]
    public sealed class Edit : ComponentBase, IDisposable
    {
        /// <summary>
        /// Service for updating partners.
        /// </summary>
        [Inject]
        private IPartnerManagementQueueService? PartnerManagementQueueService { set; get; }

        /// <summary>
        /// Supplies the full configuration list that fills the selection grid.
        /// </summary>
        [Inject]
        private IBasicConfigurationSupportService? BasicConfigurationSupportService { set; get; }

        /// <summary>
        /// Shared by every awaited service and HTTP call, so disposing the page cancels whatever is
        /// pending.
        /// </summary>
        private readonly CancellationTokenSource cts = new();

        [Inject]
        private DialogService? DialogService { set; get; }
        [Inject]
        private NotificationService? NotificationService { set; get; }
        [Inject]
        private IHttpClientFactory? HttpClientFactory { set; get; }
        [Inject]
        private IEnvironmentService? EnvironmentService { set; get; }
        [Inject]
        private IKnownTypeRepository? KnownTypeRepository { set; get; }
        [Inject]
        private NavigationManager? navigationManager { set; get; }

        /// <summary>
        /// Null until OnParametersSetAsync finishes, which makes BuildRenderTree show the loading
        /// text instead of the form.
        /// </summary>
        private FlowServer? flowServer;
        /// <summary>
        /// Backs the grid rows; HandleValidSubmit also uses it to find the configurations that were
        /// not selected.
        /// </summary>
        private List<ConnectorConfigurationSlim>? allConfigurationSlims;
        /// <summary>
        /// Current grid selection; null means nothing is selected, and HandleValidSubmit then
        /// clears every configuration authorization.
        /// </summary>
        private IList<ConnectorConfigurationSlim>? selectedConfigurations;

        private bool allowRowSelectOnRowClick = true;
        /// <summary>
        /// Set by the component reference capture in BuildConfigurationGrid and used only by the
        /// row checkbox handler.
        /// </summary>
        private RadzenDataGrid<ConnectorConfigurationSlim>? grid;
        /// <summary>
        /// Together with HasFailed this decides the error alert and the redirect to the index page
        /// in BuildRenderTree.
        /// </summary>
        private bool UpdateDone { get; set; }
        private bool HasFailed { get; set; }
        private string? ErrorMessage { get; set; }

        [Parameter] public Guid ServerId { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // Looked up by the route id; the result supplies the form fields and the current
            // configuration permissions.
            var server = 
                await PartnerManagementQueueService!.GetPartnerById(ServerId, cts.Token);

            // The password is never loaded, so the form starts empty and whatever the field holds
            // at submit becomes the new password. The user is taken from the first
            // UsernameAuthorization, or is empty if there is none.
            flowServer = new FlowServer
            {
                Id = server.Id,
                Name = server.Name,
                Password = "",
                Url = server.HttpPoll.RegistrationUrl,
                Version = server.Version,
                User = server.HttpPoll.Authorizations.OfType<UsernameAuthorization>().FirstOrDefault()?.User ?? ""
            };


            // Lists configurations in the internal partner's context, so the grid offers every
            // configuration the service knows, not only those already authorized.
            allConfigurationSlims = await BasicConfigurationSupportService!.ListConfigurations(new RequestContext { Partner = Partner.InternalPartner }, cts.Token);

            // Preselects a configuration only if an authorization with the same id also has
            // UsageAllowed set; entries with UsageAllowed false stay unchecked.
            selectedConfigurations = allConfigurationSlims.Where(c => server.ConfigurationAuthorizations.Any(c2 => c2.ConfigurationId == c.Id && c2.UsageAllowed)).ToList();
        }

        async Task HandleValidSubmit()
        {
            // Cleared at the start of each submit so an alert or redirect flag from an earlier
            // attempt does not carry over.
            this.UpdateDone = false;
            this.HasFailed = false;
            this.ErrorMessage = String.Empty;

            string progressText = "Establishing connection...";

            ProgressDialogModel progressDialogModel = new() { Text = progressText };

            try
            {
                // Not awaited, so the progress dialog stays open while the work below runs; its
                // text is later changed through progressDialogModel.
                DialogService!.Open<ProgressDialog>(
                    "Saving...",
                    new Dictionary<string, object> { { "DialogModel", progressDialogModel } },
                    new DialogOptions { Width = "550px", Height = "280px" });

                var client = HttpClientFactory!.CreateClient();

                // A dummy Created message that serves only as the payload of the credential test;
                // its content is not saved anywhere.
                var expected = new ConfigurationSynchronizationRequestMessage
                {
                    Change = ConfigurationChange.Created,
                    RawConfiguration = new RawConfiguration { Name = "Dummy", Id = EnvironmentService!.GuidService.NewGuid() },
                    CorrelationId = EnvironmentService!.GuidService.NewGuid(),
                    ChangedBy = "Test Credentials",
                    CreationTime = EnvironmentService!.DateTimeService.UtcNow,
                    FlowUser = "N/A"
                };

                // Reloaded at submit time so the update starts from the stored partner, not the
                // copy read when the page loaded.
                var partner = await PartnerManagementQueueService!.GetPartnerById(flowServer!.Id, cts.Token);

                // Create temporary partner instance, used solely to send the message
                var badPartner = new Partner { Id = EnvironmentService.GuidService.NewGuid() };
                // The throwaway partner holds only the credentials typed into the form, marked
                // ServiceToPartner, so the test request authenticates with them.
                badPartner.IntegrationTypes.Add(new HttpPoll
                {
                    Authorizations = new() {
                        new UsernameAuthorization
                        {
                            User = flowServer.User,
                            Password = (ProtectedValue)flowServer.Password,
                            ServiceToPartner = true
                        }
                    }
                });

                // The test goes to the URL of the partner's ConfigurationChanged endpoint; without
                // such an endpoint there is nowhere to test and the save stops.
                var partnerHttpEndpoint = partner.HttpPoll.Endpoints.FirstOrDefault(ep => ep.EndpointKind == EndpointKind.ConfigurationChanged);

                if (partnerHttpEndpoint is null)
                {
                    ErrorMessage = "Flow server registration is in an invalid state. It is recommended to delete it and re-create it.";
                    HasFailed = true;
                    NotificationService!.Notify(NotificationSeverity.Error, ErrorMessage, duration: 3000);

                    return;
                }

                // The endpoint copies the real URL and kind but belongs to the throwaway partner,
                // so the request carries the form credentials.
                var badHttpEndpoint = new HttpEndpoint(badPartner, partnerHttpEndpoint.Url, partnerHttpEndpoint.EndpointKind);
                badPartner.IntegrationTypes?.OfType<HttpPoll>().First().Endpoints.Add(badHttpEndpoint);

                var test = await client.PostConnectorServiceMessage(badHttpEndpoint, expected, KnownTypeRepository!.KnownTypes, cts.Token);

                // Only a 401 counts as a failed test; any other status code, including other
                // errors, lets the save go on.
                if (test.StatusCode == HttpStatusCode.Unauthorized)
                {
                    await DialogService.OpenAsync<GenericDialog>(
                        "Unauthorized",
                        new Dictionary<string, object> { { "DialogModel", new GenericDialogModel { Text = "Invalid credentials" } } },
                        new DialogOptions { Width = "450px", Height = "230px" });

                    return;
                }

                progressDialogModel.Text = "Updating local repository";
                // End testing

                var pollIntegration = partner.HttpPoll;

                if (pollIntegration is null)
                {
                    ErrorMessage = "Flow server registration is in an invalid state. It is recommended to delete it and re-create it.";
                    HasFailed = true;
                    NotificationService!.Notify(NotificationSeverity.Error, ErrorMessage, duration: 3000);

                    return;
                }

                // The first UsernameAuthorization is changed in place, so the partner keeps its
                // other authorizations unchanged.
                UsernameAuthorization? httpParameters = pollIntegration.Authorizations.OfType<UsernameAuthorization>().FirstOrDefault();

                if (httpParameters is null)
                {
                    ErrorMessage = "Flow server registration is in an invalid state. It is recommended to delete it an re-create it.";
                    HasFailed = true;
                    NotificationService!.Notify(NotificationSeverity.Error, ErrorMessage, duration: 3000);

                    return;
                }

                httpParameters.User = flowServer.User;
                // The plain text from the form becomes a ProtectedValue through the cast; an empty
                // field stores an empty password.
                httpParameters.Password = (ProtectedValue)flowServer.Password;

                if (selectedConfigurations is null)
                {
                    // Unchecking the header checkbox sets the selection to null, which removes all
                    // configuration authorizations.
                    partner.ConfigurationAuthorizations = new List<ConfigurationAuthorization>();
                }
                else
                {
                    var allowedTestAuths = selectedConfigurations.Select(a => new ConfigurationAuthorization { ConfigurationId = a.Id, UsageAllowed = true });
                    // Every configuration left out of the selection gets an explicit UsageAllowed
                    // false entry. Example: with A, B, C listed and only A selected, the result is
                    // A true, B false and C false.
                    var notAllowedTestAuths = allConfigurationSlims!.Except(selectedConfigurations).Select(a => new ConfigurationAuthorization { ConfigurationId = a.Id, UsageAllowed = false });

                    partner.ConfigurationAuthorizations = allowedTestAuths.Union(notAllowedTestAuths).ToList();
                }

                // The save and the UpdateDone flag run only after every earlier check passed; each
                // early return leaves the partner unchanged.
                await PartnerManagementQueueService.UpdatePartner(partner, cts.Token);
                this.UpdateDone = true;

                await DialogService.OpenAsync<GenericDialog>(
                        "Done",
                        new Dictionary<string, object> { { "DialogModel", new GenericDialogModel { Text = "Flow server saved" } } },
                        new DialogOptions { Width = "450px", Height = "230px" });

                // Starts a new render in which UpdateDone is true and HasFailed false, and that
                // render redirects to the index page.
                StateHasChanged();
            }
            catch (Exception ex) when (ex is HttpRequestException || (ex is TaskCanceledException && !cts.IsCancellationRequested))
            {
                // Also reached when a TaskCanceledException occurs while the page's own token has
                // not been cancelled. If the page was disposed, the filter does not match and the
                // exception propagates.
                ErrorMessage = "Flow server could not be reached.";
                HasFailed = true;
                NotificationService!.Notify(NotificationSeverity.Error, ErrorMessage, duration: 3000);
            }
            finally
            {
                // Runs on every exit path, including the early returns, so the progress dialog
                // does not stay open.
                DialogService!.Close();
            }
        }

        public void Dispose()
        {
            cts.Cancel();
            cts.Dispose();
        }

        /// <summary>
        /// Sequence numbers are fixed literals, so the diff can match each element to its position
        /// across renders; they must stay unique and must not change between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (flowServer is null)
            {
                builder.AddMarkupContent(0, "<p><em>Loading...</em></p>");
            }
            else
            {
                builder.OpenElement(1, "h1");
                builder.AddContent(2, "Edit: ");
                builder.AddContent(3, flowServer.Name);
                builder.CloseElement();
                builder.AddMarkupContent(4, "<hr>");

                builder.OpenComponent<RadzenPanel>(5);
                builder.AddAttribute(6, "Style", "margin: 0px auto;");
                builder.AddAttribute(7, "AllowCollapse", false);
                // The method groups are converted to RenderFragment, so each panel's content is
                // built by its own method on every render.
                builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildCredentialForm);
                builder.CloseComponent();

                builder.AddMarkupContent(70, "<br>");

                builder.OpenComponent<RadzenPanel>(71);
                builder.AddAttribute(72, "Style", "margin: 0px auto;");
                builder.AddAttribute(73, "AllowCollapse", false);
                builder.AddAttribute(74, "ChildContent", (RenderFragment)BuildConfigurationGrid);
                builder.CloseComponent();
            }

            // Shown under the panels, or under the loading text, whenever the last submit set
            // HasFailed.
            if (HasFailed)
            {
                builder.OpenComponent<RadzenAlert>(112);
                builder.AddAttribute(113, "Variant", Variant.Filled);
                builder.AddAttribute(114, "AlertStyle", AlertStyle.Danger);
                builder.AddAttribute(115, "Size", AlertSize.Medium);
                builder.AddAttribute(116, "Shade", Shade.Light);
                builder.AddAttribute(117, "AllowClose", true);
                builder.AddAttribute(118, "ChildContent", (RenderFragment)(alertBuilder => alertBuilder.AddContent(119, ErrorMessage)));
                builder.CloseComponent();
            }

            // Navigating during render happens only after a successful save, because
            // HandleValidSubmit sets UpdateDone only after UpdatePartner returns.
            if (UpdateDone && !HasFailed)
            {
                navigationManager!.NavigateTo("areas/flowserver/index/");
            }
        }

        /// <summary>
        /// The template form binds to flowServer and calls HandleValidSubmit on submit; the
        /// EditContext parameter of the child template is not used.
        /// </summary>
        private void BuildCredentialForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenTemplateForm<FlowServer>>(9);
            builder.AddAttribute(10, "Data", flowServer);
            builder.AddAttribute(11, "Submit", EventCallback.Factory.Create<FlowServer>(this, args => HandleValidSubmit()));
            builder.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormFields));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each field pairs Value, ValueChanged and ValueExpression, so edits are written straight
        /// into the flowServer model that HandleValidSubmit reads.
        /// </summary>
        private void BuildFormFields(RenderTreeBuilder builder)
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "row px-2");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "col p-3");
            builder.AddMarkupContent(17, "<h4 class=\"mb-4\">URL</h4>");
            builder.OpenComponent<RadzenTextBox>(18);
            builder.AddAttribute(19, "Name", "FlowServerUrl");
            builder.AddAttribute(20, "TValue", "string");
            // The URL is display-only; its ValueChanged handler exists for the binding, and this
            // page never saves the URL.
            builder.AddAttribute(21, "Disabled", true);
            builder.AddAttribute(22, "Class", "w-100");
            builder.AddAttribute(23, "Value", flowServer!.Url);
            builder.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => flowServer!.Url = value));
            builder.AddAttribute(25, "ValueExpression", (Expression<Func<string>>)(() => flowServer!.Url));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "row px-2");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "col p-3");
            builder.AddMarkupContent(31, "<h4 class=\"mb-4\">User</h4>");
            builder.OpenComponent<RadzenTextBox>(32);
            builder.AddAttribute(33, "Name", "FlowServerUsername");
            builder.AddAttribute(34, "TValue", "string");
            builder.AddAttribute(35, "Placeholder", "");
            builder.AddAttribute(36, "Class", "w-100");
            builder.AddAttribute(37, "Value", flowServer.User);
            builder.AddAttribute(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => flowServer!.User = value));
            builder.AddAttribute(39, "ValueExpression", (Expression<Func<string>>)(() => flowServer!.User));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "row px-2");
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "col p-3");
            builder.AddMarkupContent(45, "<h4 class=\"mb-4\">Password</h4>");
            // A password input that starts empty, because OnParametersSetAsync never fills the
            // password.
            builder.OpenComponent<RadzenPassword>(46);
            builder.AddAttribute(47, "Name", "FlowServerPassword");
            builder.AddAttribute(48, "TValue", "string");
            builder.AddAttribute(49, "Class", "w-100");
            builder.AddAttribute(50, "Value", flowServer.Password);
            builder.AddAttribute(51, "ValueChanged", EventCallback.Factory.Create<string>(this, value => flowServer!.Password = value));
            builder.AddAttribute(52, "ValueExpression", (Expression<Func<string>>)(() => flowServer!.Password));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "row justify-content-center");
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "col-md-12 d-flex align-items-end justify-content-center");
            builder.AddAttribute(58, "style", "margin-top: 16px;");
            // A submit-type button, so clicking it triggers the form's Submit callback instead of
            // a Click handler.
            builder.OpenComponent<RadzenButton>(59);
            builder.AddAttribute(60, "ButtonType", ButtonType.Submit);
            builder.AddAttribute(61, "Icon", "save");
            builder.AddAttribute(62, "Text", "Save");
            builder.CloseComponent();
            builder.OpenComponent<RadzenButton>(64);
            builder.AddAttribute(65, "ButtonStyle", ButtonStyle.Light);
            builder.AddAttribute(66, "Icon", "cancel");
            builder.AddAttribute(67, "style", "display: inline-block; margin-left: 10px;");
            builder.AddAttribute(68, "Text", "Cancel");
            // Leaves without saving; the model edits are discarded along with the page.
            builder.AddAttribute(69, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => navigationManager!.NavigateTo("areas/flowserver/index/")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Multiple selection with the Value/ValueChanged pair keeps selectedConfigurations in step
        /// with the rows ticked in the grid.
        /// </summary>
        private void BuildConfigurationGrid(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(75, "<h2>Select configurations to enable</h2>");
            builder.OpenComponent<RadzenDataGrid<ConnectorConfigurationSlim>>(76);
            builder.AddAttribute(77, "ColumnWidth", "200px");
            builder.AddAttribute(78, "AllowFiltering", true);
            builder.AddAttribute(79, "AllowPaging", true);
            builder.AddAttribute(80, "PageSize", 10);
            builder.AddAttribute(81, "AllowSorting", true);
            builder.AddAttribute(82, "Data", allConfigurationSlims);
            builder.AddAttribute(83, "SelectionMode", DataGridSelectionMode.Multiple);
            builder.AddAttribute(84, "Value", selectedConfigurations);
            // The grid passes a new list on each change, which replaces the selection.
            builder.AddAttribute(85, "ValueChanged", EventCallback.Factory.Create<IList<ConnectorConfigurationSlim>>(this, value => selectedConfigurations = value));
            builder.AddAttribute(86, "Columns", (RenderFragment)BuildColumns);
            // Stores the grid instance for the row checkbox handler, which calls SelectRow on it.
            builder.AddComponentReferenceCapture(111, component => grid = (RadzenDataGrid<ConnectorConfigurationSlim>)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds one checkbox column for selection, followed by Name and Tags columns bound by
        /// property name.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenDataGridColumn<ConnectorConfigurationSlim>>(87);
            builder.AddAttribute(88, "Width", "10px");
            builder.AddAttribute(89, "Sortable", false);
            builder.AddAttribute(90, "Filterable", false);
            builder.AddAttribute(91, "HeaderTemplate", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<RadzenCheckBox<bool>>(92);
                headerBuilder.AddAttribute(93, "TriState", false);
                // The header box shows as checked when at least one configuration is selected, not
                // only when all are.
                headerBuilder.AddAttribute(94, "Value", allConfigurationSlims!.Any(i => selectedConfigurations != null && selectedConfigurations.Contains(i)));
                // Checking it selects a copy of every configuration; unchecking sets the selection
                // to null rather than to an empty list.
                headerBuilder.AddAttribute(95, "Change", EventCallback.Factory.Create<bool>(this, args => selectedConfigurations = args ? allConfigurationSlims!.ToList() : null));
                headerBuilder.CloseComponent();
            }));
            builder.AddAttribute(96, "Template", (RenderFragment<ConnectorConfigurationSlim>)(data => cellBuilder =>
            {
                cellBuilder.OpenComponent<RadzenCheckBox<bool>>(97);
                cellBuilder.AddAttribute(98, "TriState", false);
                // Each row box reflects whether the row's item is in the current selection.
                cellBuilder.AddAttribute(99, "Value", selectedConfigurations != null && selectedConfigurations.Contains(data));
                cellBuilder.AddAttribute(100, "Change", EventCallback.Factory.Create<bool>(this, args =>
                {
                    // While allowRowSelectOnRowClick is true this handler does nothing, so
                    // selection changes arrive only through the grid's ValueChanged.
                    if (!allowRowSelectOnRowClick)
                    {
                        grid!.SelectRow(data, true);
                    }
                }));
                cellBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<RadzenDataGridColumn<ConnectorConfigurationSlim>>(102);
            // The Property strings must match member names of ConnectorConfigurationSlim for
            // display, sorting and filtering to work.
            builder.AddAttribute(103, "Property", "Name");
            builder.AddAttribute(104, "Title", "Name");
            builder.AddAttribute(105, "Width", "120px");
            builder.CloseComponent();

            builder.OpenComponent<RadzenDataGridColumn<ConnectorConfigurationSlim>>(107);
            builder.AddAttribute(108, "Property", "Tags");
            builder.AddAttribute(109, "Title", "Tags");
            builder.AddAttribute(110, "Width", "120px");
            builder.CloseComponent();
        }
    }
}
