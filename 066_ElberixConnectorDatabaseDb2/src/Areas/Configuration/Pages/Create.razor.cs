/*
 * Renders the page that creates a new Db2 connector configuration, building the render tree by
 * hand rather than from markup. A Radzen template form is bound to the inherited
 * ConnectorConfiguration, with a general tab and an advanced tab, and a submit that calls the
 * inherited HandleValidSubmit. The form's inputs live in the two child components, which get the
 * same configuration object, or its Advanced part. After each render, the inherited CreateDone and
 * HasFailed flags decide between showing ErrorMessage in a red alert and leaving for the
 * configuration index.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Database.Db2.Areas.Configuration.Components;
using Elberix.Connector.Database.Db2.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Pages;
using Radzen;
using Radzen.Blazor;

namespace Elberix.Connector.Database.Db2.Areas.Configuration.Pages;

/// <summary>
/// The route has no parameter, so the page always starts from the base class's configuration object
/// rather than loading a stored one.
/// </summary>
[Route("/areas/configuration/create")]
public class Create : CreateBase<Db2DatabaseConnectorConfiguration>
{
    [Inject]
    private NavigationManager navigationManager { get; set; }

    /// <summary>
    /// The numbers passed to the builder are Blazor sequence numbers used to diff one render
    /// against the next, so each must stay a fixed literal tied to its place in the code.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h3>New Configuration</h3>\r\n\r\n<hr>\r\n\r\n");
        builder.OpenComponent<RadzenPanel>(1);
        builder.AddComponentParameter(2, "Style", "margin: 0px auto;");
        builder.AddComponentParameter(3, "AllowCollapse", false);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(panelBuilder =>
        {
            panelBuilder.OpenComponent<RadzenTemplateForm<Db2DatabaseConnectorConfiguration>>(5);
            panelBuilder.AddComponentParameter(6, "Data", ConnectorConfiguration);
            // The Submit callback drops the form's argument and calls HandleValidSubmit, so the
            // save works on the bound ConnectorConfiguration, not on a copy.
            panelBuilder.AddComponentParameter(7, "Submit", EventCallback.Factory.Create<Db2DatabaseConnectorConfiguration>(this, async args => await HandleValidSubmit()));
            panelBuilder.AddComponentParameter(8, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<RadzenTabs>(9);
                formBuilder.AddComponentParameter(10, "Tabs", (RenderFragment)(tabsBuilder =>
                {
                    tabsBuilder.OpenComponent<RadzenTabsItem>(11);
                    tabsBuilder.AddComponentParameter(12, "Text", "General Settings");
                    tabsBuilder.AddComponentParameter(13, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<GeneralComponent>(14);
                        // IsNew set to true tells GeneralComponent that this configuration has not
                        // been saved yet; Edit passes false here.
                        itemBuilder.AddComponentParameter(15, "IsNew", true);
                        itemBuilder.AddComponentParameter(16, "ConnectorConfiguration", ConnectorConfiguration);
                        itemBuilder.CloseComponent();
                    }));
                    tabsBuilder.CloseComponent();

                    tabsBuilder.OpenComponent<RadzenTabsItem>(18);
                    tabsBuilder.AddComponentParameter(19, "Text", "Advanced Settings");
                    tabsBuilder.AddComponentParameter(20, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<Elberix.Connector.Database.Db2.Areas.Configuration.Components.SettingsComponent>(21);
                        // The advanced tab edits only the nested Advanced object, so changes made
                        // there reach the parent through that shared reference.
                        itemBuilder.AddComponentParameter(22, "ConnectorConfiguration", ConnectorConfiguration.Advanced);
                        itemBuilder.CloseComponent();
                    }));
                    tabsBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();

                formBuilder.AddMarkupContent(23, "\r\n\r\n<br>\r\n");
                formBuilder.AddMarkupContent(24, "<button type=\"submit\" class=\"btn btn-primary\">Save</button>");
            }));
            panelBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(25, "\r\n<br>");

        // CreateDone and HasFailed come from the base class; the alert is drawn only when both are
        // set, and a finished save without failure moves to the index instead.
        if (CreateDone)
        {
            if (HasFailed)
            {
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "alert alert-danger");
                builder.OpenElement(28, "p");
                builder.AddContent(29, ErrorMessage);
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                // The relative path resolves against the app's base URI.
                navigationManager.NavigateTo("areas/configuration/index/");
            }
        }
    }
}
