/*
 * Blazor page, reachable at two routes, that lists WELTADOR9 database connector configurations in
 * a Syncfusion grid and acts on the row the user picks. Picking a row stores it in
 * selectedConfiguration, which shows a card with three actions. Edit navigates to the edit page
 * for its Id. Test connection calls the validation service and shows a success or failure message.
 * Delete removes it through the inherited DeleteConfiguration, reloads the list and selects the
 * first remaining entry. The configuration list, repository and cancellation source used here come
 * from IndexBase, and the ConnectionTested and SuccessfullyConnected flags decide which test
 * message is shown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Pages;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Shared;
using Elberix.Connector.Service.Core.Shared.Components.ProgressDialogComponent;
using Elberix.Connector.Shared.Misc.Responses;
using Radzen.Blazor;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Pages;

/// <summary>
/// Both routes render the same page, so a link to the area root and one to its index land here
/// alike.
/// </summary>
[Route("/areas/configuration/")]
[Route("/areas/configuration/index")]
public class Index : IndexBase<WELTADOR9DatabaseConnectorConfiguration>
{
    RadzenDataGrid<WELTADOR9DatabaseConnectorConfiguration> configurationsGrid;
    /// <summary>
    /// Assigned by the component reference capture in BuildRenderTree, so it stays null until the
    /// grid has rendered once.
    /// </summary>
    SfGrid<WELTADOR9DatabaseConnectorConfiguration> Grid;
    /// <summary>
    /// Null until a row is selected. While it is null the action card is not rendered, and Edit,
    /// Test connection and Delete all act on this value.
    /// </summary>
    private WELTADOR9DatabaseConnectorConfiguration selectedConfiguration;
    /// <summary>
    /// Only Delete writes this: a one-item list holding the first remaining configuration, or null
    /// when none remain.
    /// </summary>
    private IList<WELTADOR9DatabaseConnectorConfiguration> selectedConfigurations;
    [Inject]
    protected IConfigurationValidationService<WELTADOR9DatabaseConnectorConfiguration> ConfigurationValidationService { get; set; }
    [Inject]
    private IUIService UiService { get; set; }
    [Inject]
    private NavigationManager NavigationManager { get; set; }
    /// <summary>
    /// Set once a test has finished and cleared when a row is picked through either RowSelect
    /// overload.
    /// </summary>
    private bool ConnectionTested = false;
    /// <summary>
    /// Read only while ConnectionTested is true, where it chooses between the failure and success
    /// messages.
    /// </summary>
    private bool SuccessfullyConnected = false;

    /// <summary>
    /// Grid RowSelected handler: takes the row from the event args. Resetting ConnectionTested
    /// hides the result of a test made against a different configuration.
    /// </summary>
    private async Task RowSelect(RowSelectEventArgs<WELTADOR9DatabaseConnectorConfiguration> obj)
    {
        selectedConfiguration = obj.Data;
        ConnectionTested = false;
        // InvokeAsync queues the re-render on the component's dispatcher, so the action card
        // appears for the new selection.
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Same effect as the grid handler but takes the configuration itself, for callers that have
    /// the object and not event args.
    /// </summary>
    private async Task RowSelect(WELTADOR9DatabaseConnectorConfiguration partner)
    {
        selectedConfiguration = partner;
        ConnectionTested = false;
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Builds the UI by hand. Each call carries a fixed sequence number that Blazor's diff uses to
    /// match frames between renders, so numbers must stay unique and stable when markup is added or
    /// moved.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // A null list means the data has not loaded yet, so only a placeholder renders. An empty
        // list still renders an empty grid.
        if (Configurations is null)
        {
            __builder.AddMarkupContent(0, "<em>loading...</em>");
            return;
        }

        __builder.OpenComponent<Syncfusion.Blazor.Cards.SfCard>(1);
        __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
{
    __builder2.OpenComponent<Syncfusion.Blazor.Cards.CardHeader>(3);
    __builder2.AddComponentParameter(4, "Title", "Configurations");
    __builder2.CloseComponent();
    __builder2.AddMarkupContent(5, "\r\n        ");
    __builder2.OpenComponent<Syncfusion.Blazor.Cards.CardContent>(6);
    __builder2.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
    {
        __builder3.OpenElement(8, "div");
        __builder3.AddAttribute(9, "class", "card-section");
        __builder3.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(10);
        // AddNew takes no arguments, so it is wrapped in an Action and the mouse event args are
        // dropped.
        __builder3.AddComponentParameter(11, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Action(AddNew)));
        __builder3.AddComponentParameter(12, "IconCss", "e-icons e-circle-add");
        __builder3.AddComponentParameter(13, "title", "Add new");
        __builder3.AddComponentParameter(14, "IconPosition", Syncfusion.Blazor.Buttons.IconPosition.Left);
        __builder3.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
        {
            __builder4.AddContent(16, "Add new");
        }
        ));
        __builder3.CloseComponent();
        __builder3.CloseElement();
        __builder3.AddMarkupContent(17, "\r\n            ");
        __builder3.OpenComponent<Syncfusion.Blazor.Grids.SfGrid<Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model.WELTADOR9DatabaseConnectorConfiguration>>(18);
        // The grid binds to the Configurations reference itself. Delete replaces that reference
        // and then re-renders, which is how the grid shows the reloaded list.
        __builder3.AddComponentParameter(19, "DataSource", Configurations);
        __builder3.AddComponentParameter(20, "GridLines", Syncfusion.Blazor.Grids.GridLine.Default);
        __builder3.AddComponentParameter(21, "AllowFiltering", false);
        __builder3.AddComponentParameter(22, "Width", "100%");
        __builder3.AddComponentParameter(23, "EnableAltRow", true);
        __builder3.AddComponentParameter(24, "ShowColumnMenu", true);
        __builder3.AddComponentParameter(25, "AllowSorting", true);
        __builder3.AddAttribute(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
{
    __builder4.OpenComponent<Syncfusion.Blazor.Grids.GridEvents<Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model.WELTADOR9DatabaseConnectorConfiguration>>(27);
    // Overload resolution binds the RowSelect that takes RowSelectEventArgs, because this callback
    // is typed for those args.
    __builder4.AddComponentParameter(28, "RowSelected", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Grids.RowSelectEventArgs<Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model.WELTADOR9DatabaseConnectorConfiguration>>(this, RowSelect));
    __builder4.CloseComponent();
    __builder4.AddMarkupContent(29, "\r\n                ");
    __builder4.OpenComponent<Syncfusion.Blazor.Grids.GridSelectionSettings>(30);
    __builder4.AddComponentParameter(31, "PersistSelection", true);
    __builder4.CloseComponent();
    __builder4.AddMarkupContent(32, "\r\n                ");
    __builder4.OpenComponent<Syncfusion.Blazor.Grids.GridColumns>(33);
    __builder4.AddAttribute(34, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
    {
        __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(35);
        __builder5.AddComponentParameter(36, "Field", "Name");
        __builder5.AddComponentParameter(37, "HeaderText", "Name");
        // The template gets the row as object. The `as` cast yields null for any other type, and
        // the member reads below assume it succeeds.
        __builder5.AddAttribute(38, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) =>(__builder6) => {var _ = context as WELTADOR9DatabaseConnectorConfiguration;
        __builder6.OpenElement(39, "h5");
        __builder6.AddAttribute(40, "class", "mt-1 mb-0");
        __builder6.AddContent(41, _.Name);
        __builder6.CloseElement();
        __builder6.AddMarkupContent(42, "\r\n                                ");
        __builder6.OpenElement(43, "p");
        __builder6.AddAttribute(44, "class", "m-0");
        __builder6.AddAttribute(45, "style", "font-size: 0.8em;");
        __builder6.AddContent(46, _.Instance);
        __builder6.CloseElement();
        }
        ));
        __builder5.CloseComponent();
        __builder5.AddMarkupContent(47, "\r\n                    ");
        __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(48);
        __builder5.AddComponentParameter(49, "Field", "Tags");
        __builder5.AddComponentParameter(50, "HeaderText", "Tags");
        __builder5.AddComponentParameter(51, "AutoFit", true);
        __builder5.AddComponentParameter(52, "MinWidth", "50px");
        __builder5.CloseComponent();
        __builder5.AddMarkupContent(53, "\r\n                    ");
        __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(54);
        __builder5.AddComponentParameter(55, "Field", "Username");
        __builder5.AddComponentParameter(56, "HeaderText", "Global user");
        // A null, empty or whitespace-only Username renders "No". Otherwise the name itself is
        // shown, e.g. "sa" renders as "sa".
        __builder5.AddAttribute(57, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) =>(__builder6) => {var _ = context as WELTADOR9DatabaseConnectorConfiguration;if (string.IsNullOrWhiteSpace(_.Username))
        {
            __builder6.AddMarkupContent(58, "<p>No</p>");
        }
        else
        {
            __builder6.OpenElement(59, "p");
            __builder6.AddContent(60, _.Username);
            __builder6.CloseElement();
        }
        ; }
        ));
        __builder5.CloseComponent();
        __builder5.AddMarkupContent(61, "\r\n                    ");
        __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(62);
        __builder5.AddComponentParameter(63, "Field", "Username");
        __builder5.AddComponentParameter(64, "HeaderText", "Initialization Command");
        // Shows only whether InitializationCommand has non-whitespace text ("Yes"/"No"), never the
        // command itself.
        __builder5.AddAttribute(65, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) =>(__builder6) => {var _ = context as WELTADOR9DatabaseConnectorConfiguration;if (string.IsNullOrWhiteSpace(_.InitializationCommand))
        {
            __builder6.AddMarkupContent(66, "<p>No</p>");
        }
        else
        {
            __builder6.AddMarkupContent(67, "<p>Yes</p>");
        }
        ; }
        ));
        __builder5.CloseComponent();
        __builder5.AddMarkupContent(68, "\r\n                    ");
        __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(69);
        __builder5.AddComponentParameter(70, "Field", "Username");
        __builder5.AddComponentParameter(71, "HeaderText", "Cleanup Command");
        // Same Yes/No rule as the previous column, applied to CleanupCommand.
        __builder5.AddAttribute(72, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) =>(__builder6) => {var _ = context as WELTADOR9DatabaseConnectorConfiguration;if (string.IsNullOrWhiteSpace(_.CleanupCommand))
        {
            __builder6.AddMarkupContent(73, "<p>No</p>");
        }
        else
        {
            __builder6.AddMarkupContent(74, "<p>Yes</p>");
        }
        ; }
        ));
        __builder5.CloseComponent();
        __builder5.AddMarkupContent(75, "\r\n                    ");
        __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(76);
        __builder5.AddComponentParameter(77, "Field", "CommandTimeout");
        __builder5.AddComponentParameter(78, "HeaderText", "Command timeout");
        __builder5.AddComponentParameter(79, "AutoFit", true);
        __builder5.AddComponentParameter(80, "MinWidth", "50px");
        __builder5.CloseComponent();
        __builder5.AddMarkupContent(81, "\r\n                    ");
        __builder5.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(82);
        __builder5.AddComponentParameter(83, "Field", "ConnectionTimeout");
        __builder5.AddComponentParameter(84, "HeaderText", "Connection timeout");
        __builder5.AddComponentParameter(85, "AutoFit", true);
        __builder5.AddComponentParameter(86, "MinWidth", "50px");
        __builder5.CloseComponent();
    }
    ));
    __builder4.CloseComponent();
}
));
// Runs after the grid instance exists and stores it in Grid. The reference is refreshed on each
// render that recreates the component.
__builder3.AddComponentReferenceCapture(87, (__value) => {
Grid = (Syncfusion.Blazor.Grids.SfGrid<Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model.WELTADOR9DatabaseConnectorConfiguration>)__value;
}
);
__builder3.CloseComponent();
}
));
__builder2.CloseComponent();
}
));
__builder.CloseComponent();
    // The action card renders only while a configuration is selected. Delete can set the selection
    // to null when the list becomes empty, and the card then disappears.
    if(selectedConfiguration != null)
    {
        __builder.OpenElement(88, "div");
        __builder.AddAttribute(89, "class", "card-section");
        __builder.OpenComponent<Syncfusion.Blazor.Cards.SfCard>(90);
        __builder.AddAttribute(91, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<Syncfusion.Blazor.Cards.CardContent>(92);
            __builder2.AddAttribute(93, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(94);
                __builder3.AddComponentParameter(95, "IconCss", "e-icons e-edit");
                // The Id is appended as a path segment; a configuration with Id 7 navigates to
                // "areas/configuration/edit/7".
                __builder3.AddComponentParameter(96, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ()=>{NavigationManager.NavigateTo("areas/configuration/edit/" + selectedConfiguration.Id); return;}
                ));
                __builder3.AddComponentParameter(97, "IsPrimary", false);
                __builder3.AddAttribute(98, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.AddContent(99, "Edit");
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(100, "\r\n                    ");
                __builder3.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(101);
                __builder3.AddComponentParameter(102, "IconCss", "e-icons e-eye");
                // Returning the Task lets the EventCallback await the test, so the component
                // re-renders after it completes as well as before.
                __builder3.AddComponentParameter(103, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (Microsoft.AspNetCore.Components.Web.MouseEventArgs async) => {return TestConnection();}
                ));
                __builder3.AddComponentParameter(104, "IsPrimary", false);
                __builder3.AddAttribute(105, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.AddContent(106, "Test connection");
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(107, "\r\n                    ");
                __builder3.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(108);
                __builder3.AddComponentParameter(109, "IconCss", "e-icons e-trash");
                __builder3.AddComponentParameter(110, "CssClass", "e-danger");
                // Awaiting Delete makes the callback finish only after the reload and the new
                // selection are applied.
                __builder3.AddComponentParameter(111, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async()=>{await Delete(); return;}
                ));
                __builder3.AddComponentParameter(112, "IsPrimary", false);
                __builder3.AddAttribute(113, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.AddContent(114, "Delete");
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
    }
    // Nothing renders here until a test has finished. After that, SuccessfullyConnected picks
    // exactly one of the two messages.
    if(ConnectionTested)
    {
        if(!SuccessfullyConnected)
        {
            __builder.OpenComponent<Syncfusion.Blazor.Notifications.SfMessage>(115);
            __builder.AddComponentParameter(116, "ShowIcon", true);
            __builder.AddComponentParameter(117, "ShowCloseIcon", true);
            __builder.AddComponentParameter(118, "Severity", Syncfusion.Blazor.Notifications.MessageSeverity.Success);
            __builder.AddComponentParameter(119, "Variant", Syncfusion.Blazor.Notifications.MessageVariant.Filled);
            __builder.AddAttribute(120, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(121, "Failed to connect");}
            ));
            __builder.CloseComponent();
        }
        else
        {
            __builder.OpenComponent<Syncfusion.Blazor.Notifications.SfMessage>(122);
            __builder.AddComponentParameter(123, "ShowIcon", true);
            __builder.AddComponentParameter(124, "ShowCloseIcon", true);
            __builder.AddComponentParameter(125, "Severity", Syncfusion.Blazor.Notifications.MessageSeverity.Success);
            __builder.AddComponentParameter(126, "Variant", Syncfusion.Blazor.Notifications.MessageVariant.Filled);
            __builder.AddAttribute(127, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(128, "Successfully connected");}
        ));
        __builder.CloseComponent();
        }
    }
}

/// <summary>
/// Navigates straight to the create page; no state on this page changes.
/// </summary>
private void AddNew()
{
    NavigationManager.NavigateTo("areas/configuration/create");
}

/// <summary>
/// Deletes first and reloads afterwards, so the reloaded list no longer holds the removed row. With
/// three configurations, deleting one leaves two, and the first of those becomes selected.
/// ConnectionTested is not reset here, so an earlier test message stays on screen.
/// </summary>
private async Task Delete()
{
    await DeleteConfiguration(selectedConfiguration);
    // Uses the page's cancellation token from the base class, so leaving the page can cancel the
    // reload.
    Configurations = await ConfigurationRepository.GetAllConfigurationsAsync(cts.Token);
    // When rows remain, the first is selected so the action card stays visible. When none remain,
    // both selection fields become null and the card is hidden.
    if (Configurations.Any())
    {
        selectedConfiguration = Configurations.First();
        selectedConfigurations = Configurations.Take(1).ToList();
    }
    else
    {
        selectedConfiguration = null;
        selectedConfigurations = null;
    }
    // InvokeAsync ensures the re-render runs on the component's dispatcher after the awaited
    // repository calls.
    await InvokeAsync(StateHasChanged);
}

/// <summary>
/// Shows a progress dialog, tests the selected configuration's credentials and records the outcome
/// in the two flags. Any exception, cancellation included, counts as a failed connection rather
/// than escaping the handler.
/// </summary>
private async Task TestConnection()
{
    try
    {
        // The dialog opens before the await, so it covers the whole test.
        UiService.ShowProgressDialog(new ProgressDialogOptions()
        {
            Title = "Testing connection"
        });

        // Passes the fixed name "local" together with a fresh internal ad hoc request context, and
        // the page token so the test can be cancelled.
        var response = await this.ConfigurationValidationService.TestCredentialsAsync(selectedConfiguration, "local", RequestContextFactory.CreateInternalAdHocContext(), this.cts.Token);

        SuccessfullyConnected = response.Success;
        // Set only after the result is stored, so the message always reflects this test's outcome.
        ConnectionTested = true;
    }
    catch
    {
        SuccessfullyConnected = false;
        ConnectionTested = true;
    }
    finally
    {
        // Runs on success and on failure, so the dialog always closes and the page re-renders to
        // show the new message.
        UiService.HideProgressDialog();
        StateHasChanged();
    }
}
}
