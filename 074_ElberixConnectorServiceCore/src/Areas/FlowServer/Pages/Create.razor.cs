/*
 * Renders a page that defines a new Flow server connection and registers it as a partner. The user
 * enters a URL, user and password, and picks which connector configurations the partner may use.
 * On a valid submit, HandleValidSubmit works through the partner management queue in a fixed
 * order: it lists partners to reject a duplicate URL, adds the new partner, then activates its
 * HttpPoll integration, and deletes the partner again if activation fails. The flags hasFailed,
 * registrationDone and registrationInProgress carry the outcome to BuildRenderTree, which shows a
 * banner or alert, or navigates to the list on success. A single CancellationTokenSource,
 * cancelled in Dispose, is passed to every queue and configuration call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Util;
using Elberix.Connector.Service.Core.Areas.FlowServer.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;
using UsernameAuthorization = Elberix.Connector.Service.Core.Areas.Partner.Model.UsernameAuthorization;
using ApiKeyAuthorization = Elberix.Connector.Service.Core.Areas.Partner.Model.ApiKeyAuthorization;
using ApiKeyLocation = Elberix.Connector.Service.Core.Areas.Partner.Model.ApiKeyLocation;
using HttpBaseUri = Elberix.Connector.Service.Core.Areas.Partner.Model.HttpBaseUri;
using PartnerTag = Elberix.Connector.Service.Core.Areas.Partner.Model.PartnerTag;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Radzen;
using Radzen.Blazor;
using Exception = System.Exception;
using FlowServerModel = Elberix.Connector.Service.Core.Areas.FlowServer.Model.FlowServer;

namespace Elberix.Connector.Service.Core.Areas.FlowServer.Pages;

[Route("/areas/flowserver/create")]
public class Create : ComponentBase, IDisposable
{
    [Inject] private DialogService DialogService { get; set; }
    [Inject] private NotificationService NotificationService { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private IBasicConfigurationSupportService BasicConfigurationSupportService { get; set; }
    [Inject] private IPartnerManagementQueueService PartnerManagementQueue { get; set; }

    private async Task HandleValidSubmit()
    {
        // Appending a trailing slash normalises the URL before it is compared and stored, so a
        // value ending in 'api' becomes 'api/', and entering the same address with or without the
        // slash is caught by the duplicate check.
        if (!Model.Url.EndsWith("/"))
        {
            Model.Url += "/";
        }

        // The same object is passed to the dialog as its DialogModel parameter, and each failure
        // branch writes its error text into Text.
        var progressDialogModel = new ProgressDialogModel
        {
            Text = "Connecting to Flow server at '" + Model.Url + "'",
        };

        // open the progress dialog
        DialogService.Open<global::Elberix.Connector.Service.Core.Pages.Dialogs.ProgressDialog>("Registering",
            parameters: new Dictionary<string, object>
            {
                ["DialogModel"] = progressDialogModel
            },
            options: new DialogOptions()
            {
                Width = "450px",
                Height = "230px"
            });

        // Resetting all three flags lets a second submit after a failure start from a clean state.
        hasFailed = false;
        registrationDone = false;
        registrationInProgress = true;

        // Re-rendering before the first await shows the 'Registering' banner while the queue calls
        // run.
        StateHasChanged();

        try
        {
            // The token is cancelled when the page is disposed, which aborts this wait if the user
            // leaves mid-registration.
            var partners = await PartnerManagementQueue.ListPartners(cts.Token);

            // Only partners with an HttpPoll integration are checked, with an exact,
            // case-sensitive string match against the normalised URL, so 'Api/' and 'api/' count
            // as different servers.
            if (partners.Any(s => s.HttpPoll is not null && s.HttpPoll.RegistrationUrl == Model.Url))
            {
                hasFailed = true;
                errorMessage = "Flow Server with given url already exists";
                progressDialogModel.Text = errorMessage;

                NotificationService.Notify(NotificationSeverity.Error, errorMessage);

                // Returning here still runs the finally block: the dialog closes, registrationDone
                // becomes true and, with hasFailed set, the page shows the alert instead of
                // navigating away.
                return;
            }

            // Setup the new partner
            var newPartner = new Areas.Partner.Model.Partner()
            {
                Id = Guid.NewGuid(),
                IntegrationTypes = new List<PartnerIntegration>()
                {
                    new HttpPoll()
                    {
                        // The HttpPoll integration holds the Flow server credentials, marked for
                        // calls from this service to the partner only.
                        Enabled = true,
                        RegistrationUrl = Model.Url,
                        Authorizations = new List<PartnerAuthorization>()
                        {
                            new UsernameAuthorization()
                            {
                                // The password is copied from the form model into the partner's
                                // authorization as entered.
                                Password = Model.Password,
                                User = Model.User,
                                ServiceToPartner = true,
                                PartnerToService = false
                            }
                        }
                    },
                    new HttpApi()
                    {
                        Enabled = true,
                        Authorizations = new List<PartnerAuthorization>()
                        {
                            new Implicit()
                            {
                                // The HttpApi integration accepts calls from the partner, either
                                // implicitly or with an API key sent in the 'NC-FS-CS-ApiKey'
                                // header; the key is a fresh GUID string for each new partner.
                                ServiceToPartner = false,
                                PartnerToService = true
                            },
                            new ApiKeyAuthorization()
                            {
                                PartnerToService = true,
                                Location = ApiKeyLocation.HttpHeader,
                                KeyName = "NC-FS-CS-ApiKey",
                                Key = Guid.NewGuid().ToString(),
                            }
                        },
                        BaseUris = new List<HttpBaseUri>()
                        {
                            new ()
                            {
                                Enabled = true,
                                Uri = NavigationManager.Uri.Split("area")[0].Trim().TrimEnd('/')
                            }
                        }
                    }
                },
                Name = Model.Name,
                Tags = new List<PartnerTag>()
                {
                    new PartnerTag()
                    {
                        // The 'FlowServer' tag marks partners created by this page.
                        Tag = "FlowServer"
                    }
                },
                ConfigurationAuthorizations = selectedConfigurations?
                    .Select(a => new ConfigurationAuthorization
                    {
                        ConfigurationId = a.Id,
                        UsageAllowed = true
                    }).ToList() ?? new List<ConfigurationAuthorization>(),
            };

            // The add request goes through the queue and is awaited, so activation below only
            // starts after the partner exists.
            var addResponse = await PartnerManagementQueue.EnqueueAndWaitForResponse(
                new InternalAddPartnerRequest { Partner = newPartner },
                cts.Token);


            // Activation is tried only when the add succeeded; otherwise there is nothing to roll
            // back and the else branch just reports the error.
            if (!addResponse.HasFailed)
            {
                try
                {
                    // Activation is the step that uses the HttpPoll registration URL and
                    // credentials, so a bad URL or bad credentials are expected to fail here.
                    var activationResponse = await PartnerManagementQueue.EnqueueAndWaitForResponse(
                        new ActivateHttpPollRequest { PartnerId = newPartner.Id },
                        cts.Token);

                    // registration has failed, remove all
                    if (activationResponse.HasFailed)
                    {
                        // The queue's own error message is shown both in the dialog text and as a
                        // notification.
                        hasFailed = true;
                        errorMessage = activationResponse.ErrorMessage;
                        progressDialogModel.Text = errorMessage;

                        NotificationService.Notify(NotificationSeverity.Error, errorMessage);

                        // Deleting the partner removes the half-set-up entry so the same URL can
                        // be submitted again. The delete response is not checked.
                        await PartnerManagementQueue.EnqueueAndWaitForResponse(
                            new DeletePartnerRequest { PartnerId = newPartner.Id },
                            cts.Token);
                    }
                }
                catch (Exception exception)
                {
                    // When the page has been disposed, this rethrows as a cancellation. The outer
                    // catch then reports 'Failed.' and the rollback delete below is skipped.
                    cts.Token.ThrowIfCancellationRequested();

                    // The rollback delete is best effort: any error it raises is swallowed, so the
                    // message shown is the one from the original exception.
                    try
                    {
                        await PartnerManagementQueue.EnqueueAndWaitForResponse(
                            new DeletePartnerRequest { PartnerId = newPartner.Id },
                            cts.Token);
                    }
                    catch
                    {
                        // ignored
                    }

                    hasFailed = true;
                    // The fixed prefix is followed by the exception message on a new line.
                    errorMessage = "Failed to register with Flow Server. \r\n" + exception.Message;
                    progressDialogModel.Text = errorMessage;
                    NotificationService.Notify(NotificationSeverity.Error, errorMessage);
                }
            }
            else
            {
                // This branch is reached when the add request reports HasFailed without throwing.
                hasFailed = true;
                errorMessage = "Failed to create Flow Server in local database";
                progressDialogModel.Text = errorMessage;

                NotificationService.Notify(NotificationSeverity.Error, errorMessage);
            }
        }
        catch (Exception exception)
        {
            hasFailed = true;
            errorMessage = "Failed. \r\n" + exception.Message;
            progressDialogModel.Text = errorMessage;

            NotificationService.Notify(NotificationSeverity.Error, errorMessage);
        }
        finally
        {
            // The finally block runs on every path, including the duplicate return. The final
            // re-render lets BuildRenderTree either navigate on success or show the error alert.
            DialogService.Close();
            registrationInProgress = false;
            registrationDone = true;

            StateHasChanged();
        }
    }

    /// <summary>
    /// Shared by HandleValidSubmit and OnParametersSetAsync; Dispose cancels it so pending awaits
    /// stop once the page goes away.
    /// </summary>
    private readonly CancellationTokenSource cts = new();

    /// <summary>
    /// Bound two-way to the URL, user and password fields, and passed to the template form as its
    /// Data.
    /// </summary>
    private FlowServerModel Model { get; set; } = new();
    /// <summary>
    /// Shown in the alert whenever hasFailed is true.
    /// </summary>
    private string errorMessage = "";
    /// <summary>
    /// When true, BuildRenderTree renders the error alert and skips navigation.
    /// </summary>
    private bool hasFailed = false;
    /// <summary>
    /// Set in the finally block; together with hasFailed being false it triggers navigation to the
    /// list.
    /// </summary>
    private bool registrationDone = false;
    /// <summary>
    /// Set only while HandleValidSubmit runs, and drives the 'Registering with Flow Server...'
    /// banner.
    /// </summary>
    private bool registrationInProgress = false;

    /// <summary>
    /// With this value true, the cell checkbox Change handler does not call SelectRow.
    /// </summary>
    private bool allowRowSelectOnRowClick = true;
    /// <summary>
    /// Stays null until OnParametersSetAsync finishes; while null the page shows 'loading
    /// configurations...' instead of the grid.
    /// </summary>
    private List<ConnectorConfigurationSlim> allConfigurationSlims;
    /// <summary>
    /// Null means nothing is selected. It starts as the same list instance as
    /// allConfigurationSlims, so every configuration is preselected.
    /// </summary>
    private IList<ConnectorConfigurationSlim> selectedConfigurations;
    /// <summary>
    /// Assigned by the component reference capture after the grid renders, and used by the cell
    /// checkbox handler.
    /// </summary>
    RadzenDataGrid<ConnectorConfigurationSlim> grid;

    public void Dispose()
    {
        // Cancelling before disposing makes any in-flight queue or configuration call observe
        // cancellation rather than hang on a disposed source.
        cts.Cancel();
        cts.Dispose();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Configurations are listed in the context of the internal partner. Because this runs on
        // each parameter set, the list and selection are reloaded and any manual selection is
        // reset.
        allConfigurationSlims = await BasicConfigurationSupportService.ListConfigurations(
            new RequestContext { Partner = Areas.Partner.Model.Partner.InternalPartner },
            cts.Token);

        selectedConfigurations = allConfigurationSlims;
    }

    /// <summary>
    /// The render tree is built by hand. Each sequence number is a fixed constant for its position,
    /// which is what lets the renderer diff one render against the next, so new entries need their
    /// own unused numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The header markup is emitted as static content that is not diffed further.
        builder.AddMarkupContent(0, "<h1>Define new Flow Server connection</h1>\r\n<hr>\r\n\r\n");

        // connection details form
        builder.OpenComponent<RadzenPanel>(1);
        builder.AddAttribute(2, "Style", "margin: 0px auto;");
        builder.AddAttribute(3, "AllowCollapse", false);
        // The panel content is the template form, so the Create button submits this form.
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(panelBuilder =>
        {
            panelBuilder.OpenComponent<RadzenTemplateForm<FlowServerModel>>(5);
            panelBuilder.AddAttribute(6, "Data", Model);
            // RadzenTemplateForm raises Submit only after validation passes, so HandleValidSubmit
            // runs only once the URL validator is satisfied.
            panelBuilder.AddAttribute(7, "Submit", EventCallback.Factory.Create<FlowServerModel>(this, _ => HandleValidSubmit()));
            panelBuilder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                // url
                formBuilder.OpenElement(9, "div");
                formBuilder.AddAttribute(10, "class", "row px-2");
                formBuilder.OpenElement(11, "div");
                formBuilder.AddAttribute(12, "class", "col p-3");
                formBuilder.AddMarkupContent(13, "<h4 class=\"mb-4\">URL</h4>");
                formBuilder.OpenComponent<RadzenTextBox>(14);
                formBuilder.AddAttribute(15, "Name", "FlowServerUrl");
                formBuilder.AddAttribute(16, "TValue", "string");
                formBuilder.AddAttribute(17, "Placeholder", "");
                formBuilder.AddAttribute(18, "Class", "w-100");
                formBuilder.AddAttribute(19, "Value", Model.Url);
                formBuilder.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Url = value));
                // The ValueExpression tells the form's EditContext which field this input binds,
                // which is what validation and field tracking work on.
                formBuilder.AddAttribute(21, "ValueExpression", (Expression<Func<string>>)(() => Model.Url));
                formBuilder.CloseComponent();
                // The validator finds its input through the Name 'FlowServerUrl', so the two
                // strings must stay identical.
                formBuilder.OpenComponent<RadzenRequiredValidator>(22);
                formBuilder.AddAttribute(23, "Component", "FlowServerUrl");
                formBuilder.AddAttribute(24, "Text", "An URL is required");
                formBuilder.AddAttribute(25, "Popup", false);
                formBuilder.AddAttribute(26, "Style", "display:block");
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                // user
                formBuilder.OpenElement(27, "div");
                formBuilder.AddAttribute(28, "class", "row px-2");
                formBuilder.OpenElement(29, "div");
                formBuilder.AddAttribute(30, "class", "col p-3");
                formBuilder.AddMarkupContent(31, "<h4 class=\"mb-4\">User</h4>");
                // The user field has no validator, so an empty user name passes through to the
                // partner authorization.
                formBuilder.OpenComponent<RadzenTextBox>(32);
                formBuilder.AddAttribute(33, "Name", "FlowServerUsername");
                formBuilder.AddAttribute(34, "TValue", "string");
                formBuilder.AddAttribute(35, "Placeholder", "");
                formBuilder.AddAttribute(36, "Class", "w-100");
                formBuilder.AddAttribute(37, "Value", Model.User);
                formBuilder.AddAttribute(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.User = value));
                formBuilder.AddAttribute(39, "ValueExpression", (Expression<Func<string>>)(() => Model.User));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                // password
                formBuilder.OpenElement(40, "div");
                formBuilder.AddAttribute(41, "class", "row px-2");
                formBuilder.OpenElement(42, "div");
                formBuilder.AddAttribute(43, "class", "col p-3");
                formBuilder.AddMarkupContent(44, "<h4 class=\"mb-4\">Password</h4>");
                // RadzenPassword masks the input but binds to Model.Password the same way the text
                // boxes bind their fields.
                formBuilder.OpenComponent<RadzenPassword>(45);
                formBuilder.AddAttribute(46, "Name", "FlowServerPassword");
                formBuilder.AddAttribute(47, "TValue", "string");
                formBuilder.AddAttribute(48, "Class", "w-100");
                formBuilder.AddAttribute(49, "Value", Model.Password);
                formBuilder.AddAttribute(50, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Password = value));
                formBuilder.AddAttribute(51, "ValueExpression", (Expression<Func<string>>)(() => Model.Password));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                // buttons
                formBuilder.OpenElement(52, "div");
                formBuilder.AddAttribute(53, "class", "row justify-content-center");
                formBuilder.OpenElement(54, "div");
                formBuilder.AddAttribute(55, "class", "col-md-12 d-flex align-items-end justify-content-center");
                formBuilder.AddAttribute(56, "style", "margin-top: 16px;");
                formBuilder.OpenComponent<RadzenButton>(57);
                formBuilder.AddAttribute(58, "ButtonStyle", ButtonStyle.Secondary);
                // As a submit-type button, Create triggers the form's validation and then its
                // Submit callback.
                formBuilder.AddAttribute(59, "ButtonType", ButtonType.Submit);
                formBuilder.AddAttribute(60, "Icon", "save");
                formBuilder.AddAttribute(61, "Text", "Create");
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<RadzenButton>(62);
                formBuilder.AddAttribute(63, "ButtonStyle", ButtonStyle.Light);
                formBuilder.AddAttribute(64, "Icon", "cancel");
                formBuilder.AddAttribute(65, "style", "display: inline-block; margin-left: 10px;");
                formBuilder.AddAttribute(66, "Text", "Cancel");
                // Cancel navigates away without saving; nothing has been sent to the queue at that
                // point.
                formBuilder.AddAttribute(67, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationManager.NavigateTo("areas/flowserver/index/")));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
                formBuilder.CloseElement();
            }));
            panelBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(68, "\r\n<br>");

        // configuration selection
        if (allConfigurationSlims != null)
        {
            builder.OpenComponent<RadzenPanel>(69);
            builder.AddAttribute(70, "Style", "margin: 0px auto;");
            builder.AddAttribute(71, "AllowCollapse", true);
            builder.AddAttribute(72, "ChildContent", (RenderFragment)(panelBuilder =>
            {
                panelBuilder.AddMarkupContent(73, "<h2>Select configurations to enable</h2>");
                panelBuilder.OpenComponent<RadzenDataGrid<ConnectorConfigurationSlim>>(74);
                panelBuilder.AddAttribute(75, "ColumnWidth", "200px");
                panelBuilder.AddAttribute(76, "AllowFiltering", true);
                panelBuilder.AddAttribute(77, "AllowPaging", true);
                panelBuilder.AddAttribute(78, "PageSize", 10);
                panelBuilder.AddAttribute(79, "AllowSorting", true);
                panelBuilder.AddAttribute(80, "Data", allConfigurationSlims);
                panelBuilder.AddAttribute(81, "SelectionMode", DataGridSelectionMode.Multiple);
                // Value and ValueChanged bind the grid's multi-row selection two-way to
                // selectedConfigurations.
                panelBuilder.AddAttribute(82, "Value", selectedConfigurations);
                panelBuilder.AddAttribute(83, "ValueChanged", EventCallback.Factory.Create<IList<ConnectorConfigurationSlim>>(this, value => selectedConfigurations = value));
                panelBuilder.AddAttribute(84, "Columns", (RenderFragment)(columnsBuilder =>
                {
                    // selection column
                    columnsBuilder.OpenComponent<RadzenDataGridColumn<ConnectorConfigurationSlim>>(85);
                    columnsBuilder.AddAttribute(86, "Width", "10px");
                    columnsBuilder.AddAttribute(87, "Sortable", false);
                    columnsBuilder.AddAttribute(88, "Filterable", false);
                    columnsBuilder.AddAttribute(89, "HeaderTemplate", (RenderFragment)(headerBuilder =>
                    {
                        headerBuilder.OpenComponent<RadzenCheckBox<bool>>(90);
                        headerBuilder.AddAttribute(91, "TriState", false);
                        // The header box is checked when at least one configuration is selected,
                        // not only when all are.
                        headerBuilder.AddAttribute(92, "Value", allConfigurationSlims.Any(i => selectedConfigurations != null && selectedConfigurations.Contains(i)));
                        headerBuilder.AddAttribute(93, "Change", EventCallback.Factory.Create<bool>(this, args =>
                        {
                            // Checking the header selects a copy of all configurations; clearing
                            // it sets null, which HandleValidSubmit maps to no grants.
                            selectedConfigurations = args ? allConfigurationSlims.ToList() : null;
                        }));
                        headerBuilder.CloseComponent();
                    }));
                    columnsBuilder.AddAttribute(94, "Template", (RenderFragment<ConnectorConfigurationSlim>)(data => cellBuilder =>
                    {
                        cellBuilder.OpenComponent<RadzenCheckBox<bool>>(95);
                        cellBuilder.AddAttribute(96, "TriState", false);
                        // Each row's box reflects whether that row's object is in the current
                        // selection list.
                        cellBuilder.AddAttribute(97, "Value", selectedConfigurations != null && selectedConfigurations.Contains(data));
                        cellBuilder.AddAttribute(98, "Change", EventCallback.Factory.Create<bool>(this, args =>
                        {
                            // SelectRow is called only when row-click selection is off; with the
                            // current value, row clicks in the grid handle selection.
                            if (!allowRowSelectOnRowClick)
                            {
                                grid.SelectRow(data, true);
                            }
                        }));
                        cellBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<RadzenDataGridColumn<ConnectorConfigurationSlim>>(99);
                    columnsBuilder.AddAttribute(100, "Property", "Name");
                    columnsBuilder.AddAttribute(101, "Title", "Name");
                    columnsBuilder.AddAttribute(102, "Width", "120px");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<RadzenDataGridColumn<ConnectorConfigurationSlim>>(103);
                    columnsBuilder.AddAttribute(104, "Property", "Tags");
                    columnsBuilder.AddAttribute(105, "Title", "Tags");
                    columnsBuilder.AddAttribute(106, "Width", "120px");
                    columnsBuilder.CloseComponent();
                }));
                // The captured reference is assigned after the grid renders, so grid stays null
                // until then.
                panelBuilder.AddComponentReferenceCapture(107, value => grid = (RadzenDataGrid<ConnectorConfigurationSlim>)value);
                panelBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.AddMarkupContent(108, "<em>loading configurations...</em>");
        }

        builder.AddMarkupContent(109, "<br>");

        // Shown between the StateHasChanged at the start of HandleValidSubmit and the one in its
        // finally block.
        if (registrationInProgress)
        {
            builder.AddMarkupContent(110, "<div class=\"alert alert-primary\">\r\n        Registering with Flow Server...\r\n    </div>");
        }

        // Navigation happens from inside rendering, on the re-render that follows a successful
        // registration.
        if (registrationDone && !hasFailed)
        {
            NavigationManager.NavigateTo("areas/flowserver/index/");
        }

        // The alert is closable and shows the last error message set by HandleValidSubmit.
        if (hasFailed)
        {
            builder.OpenComponent<RadzenAlert>(111);
            builder.AddAttribute(112, "Variant", Variant.Filled);
            builder.AddAttribute(113, "AlertStyle", AlertStyle.Danger);
            builder.AddAttribute(114, "Size", AlertSize.Medium);
            builder.AddAttribute(115, "Shade", Shade.Dark);
            builder.AddAttribute(116, "AllowClose", true);
            builder.AddAttribute(117, "ChildContent", (RenderFragment)(alertBuilder =>
            {
                alertBuilder.AddContent(118, errorMessage);
            }));
            builder.CloseComponent();
        }

        // The Back to List link is rendered in every state, including while registration is in
        // progress.
        builder.AddMarkupContent(119, "<div><a href=\"areas/flowserver/index\">Back to List</a></div>");
    }
}
