/*
 * Renders the configuration list page for Active Directory connectors as a hand-written render
 * tree. A first card shows an Add new button and a sortable grid bound to the inherited
 * Configurations list; while that list is null, only a loading message is drawn. Selecting a grid
 * row stores that row in selectedConfiguration and re-renders, which adds a second card whose
 * Edit, Operations and Delete buttons act on the stored row. Navigation for create, edit and
 * operations goes through the injected NavigationManager.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Elberix.Connector.Shared;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Elberix.Connector.AD.Areas.Configuration.Pages
{
    [Route("/areas/configuration/index")]
    public class Index : Elberix.Connector.Service.Core.Areas.Configuration.Pages.IndexBase<Model.ADConnectorConfiguration>
    {
        /// <summary>
        /// Supplied by Blazor dependency injection; used by AddNew and by the Edit and Operations
        /// buttons.
        /// </summary>
        [Inject]
        private NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Filled by the component reference capture on the grid once the grid has rendered.
        /// </summary>
        SfGrid<Model.ADConnectorConfiguration> Grid;
        /// <summary>
        /// Row picked in the grid. It is null until a row is selected and again after a successful
        /// delete, and it decides whether the action card is drawn.
        /// </summary>
        Model.ADConnectorConfiguration selectedConfiguration;
        IList<Model.ADConnectorConfiguration> selectedConfigurations;

        /// <summary>
        /// Each builder call carries a fixed sequence number that Blazor uses to diff one render
        /// against the next, so the numbers must stay constant per call site and must not be
        /// computed at run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // While Configurations is null, only the placeholder is rendered and nothing below
            // runs, so neither the grid nor the action card is ever built over a null list.
            if (Configurations == null)
            {
                builder.AddMarkupContent(0, "<em>loading...</em>");
                return;
            }

            // Child content is passed as RenderFragment attributes, so each nested lambda writes
            // the body of its own component through its own builder.
            builder.OpenComponent<SfCard>(1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(3);
                cardBuilder.AddComponentParameter(4, "Title", "Configurations");
                cardBuilder.CloseComponent();

                cardBuilder.OpenComponent<CardContent>(6);
                cardBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenElement(8, "div");
                    contentBuilder.AddAttribute(9, "class", "card-section");
                    contentBuilder.OpenComponent<SfButton>(10);
                    // Binds the click to AddNew through an EventCallback with this page as
                    // receiver, which also re-renders the page after the handler runs.
                    contentBuilder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(AddNew)));
                    contentBuilder.AddComponentParameter(12, "IconCss", "e-icons e-circle-add");
                    contentBuilder.AddComponentParameter(13, "title", "Add new");
                    contentBuilder.AddComponentParameter(14, "IconPosition", IconPosition.Left);
                    contentBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(16, "Add new");
                    }));
                    contentBuilder.CloseComponent();
                    contentBuilder.CloseElement();

                    contentBuilder.OpenComponent<SfGrid<Model.ADConnectorConfiguration>>(18);
                    // The grid shows whatever the inherited Configurations list holds at render
                    // time.
                    contentBuilder.AddComponentParameter(19, "DataSource", Configurations);
                    contentBuilder.AddComponentParameter(20, "GridLines", GridLine.Default);
                    contentBuilder.AddComponentParameter(21, "AllowFiltering", false);
                    contentBuilder.AddComponentParameter(22, "Width", "100%");
                    contentBuilder.AddComponentParameter(23, "EnableAltRow", true);
                    contentBuilder.AddComponentParameter(24, "ShowColumnMenu", true);
                    contentBuilder.AddComponentParameter(25, "AllowSorting", true);
                    contentBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(gridBuilder =>
                    {
                        gridBuilder.OpenComponent<GridEvents<Model.ADConnectorConfiguration>>(27);
                        // Row selection is routed to RowSelect, which stores the chosen row and
                        // re-renders so that the action card appears.
                        gridBuilder.AddComponentParameter(28, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<Model.ADConnectorConfiguration>>(this, new Func<RowSelectEventArgs<Model.ADConnectorConfiguration>, Task>(RowSelect)));
                        gridBuilder.CloseComponent();

                        gridBuilder.OpenComponent<GridSelectionSettings>(30);
                        gridBuilder.AddComponentParameter(31, "PersistSelection", true);
                        gridBuilder.CloseComponent();

                        gridBuilder.OpenComponent<GridColumns>(33);
                        gridBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(columnsBuilder =>
                        {
                            columnsBuilder.OpenComponent<GridColumn>(35);
                            columnsBuilder.AddComponentParameter(36, "Field", "Name");
                            columnsBuilder.AddComponentParameter(37, "HeaderText", "Name");
                            // Custom cell for the Name column: the name is shown as a heading and
                            // the description in small text beneath it. The row arrives as object
                            // and is cast with as.
                            columnsBuilder.AddAttribute(38, "Template", (RenderFragment<object>)(context => templateBuilder =>
                            {
                                var configuration = context as Model.ADConnectorConfiguration;
                                templateBuilder.OpenElement(39, "h5");
                                templateBuilder.AddAttribute(40, "class", "mt-1 mb-0");
                                templateBuilder.AddContent(41, configuration.Name);
                                templateBuilder.CloseElement();
                                templateBuilder.OpenElement(43, "p");
                                templateBuilder.AddAttribute(44, "class", "m-0");
                                templateBuilder.AddAttribute(45, "style", "font-size: 0.8em;");
                                templateBuilder.AddContent(46, configuration.Description);
                                templateBuilder.CloseElement();
                            }));
                            columnsBuilder.CloseComponent();

                            columnsBuilder.OpenComponent<GridColumn>(48);
                            // Columns bind to model properties by string name, so renaming
                            // LDAPPath, DomainName, LDAPUser or Tags in the model needs the same
                            // change here.
                            columnsBuilder.AddComponentParameter(49, "Field", "LDAPPath");
                            columnsBuilder.AddComponentParameter(50, "HeaderText", "LDAPPath");
                            columnsBuilder.AddComponentParameter(51, "AutoFit", true);
                            columnsBuilder.AddComponentParameter(52, "MinWidth", "50px");
                            columnsBuilder.CloseComponent();

                            columnsBuilder.OpenComponent<GridColumn>(54);
                            columnsBuilder.AddComponentParameter(55, "Field", "DomainName");
                            columnsBuilder.AddComponentParameter(56, "HeaderText", "DomainName");
                            columnsBuilder.AddComponentParameter(57, "AutoFit", true);
                            columnsBuilder.AddComponentParameter(58, "MinWidth", "50px");
                            columnsBuilder.CloseComponent();

                            columnsBuilder.OpenComponent<GridColumn>(60);
                            columnsBuilder.AddComponentParameter(61, "Field", "LDAPUser");
                            columnsBuilder.AddComponentParameter(62, "HeaderText", "LDAPUser");
                            columnsBuilder.AddComponentParameter(63, "AutoFit", true);
                            columnsBuilder.AddComponentParameter(64, "MinWidth", "50px");
                            columnsBuilder.CloseComponent();

                            columnsBuilder.OpenComponent<GridColumn>(66);
                            columnsBuilder.AddComponentParameter(67, "Field", "Tags");
                            columnsBuilder.AddComponentParameter(68, "HeaderText", "Tags");
                            columnsBuilder.AddComponentParameter(69, "AutoFit", true);
                            columnsBuilder.AddComponentParameter(70, "MinWidth", "50px");
                            columnsBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();
                    }));
                    // Stores the rendered grid instance in Grid; the capture runs once the grid
                    // component instance exists.
                    contentBuilder.AddComponentReferenceCapture(71, value => Grid = (SfGrid<Model.ADConnectorConfiguration>)value);
                    contentBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            // Two line breaks separate the list card from the action card below it.
            builder.AddMarkupContent(72, "<br>\r\n    <br>");

            // The action card exists only while a row is selected; clearing selectedConfiguration
            // removes it on the next render.
            if (selectedConfiguration != null)
            {
                builder.OpenComponent<SfCard>(73);
                builder.AddAttribute(74, "ChildContent", (RenderFragment)(cardBuilder =>
                {
                    cardBuilder.OpenComponent<CardContent>(75);
                    cardBuilder.AddAttribute(76, "ChildContent", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.OpenComponent<SfButton>(77);
                        contentBuilder.AddComponentParameter(78, "IconCss", "e-icons e-edit");
                        // The lambda reads selectedConfiguration when clicked, not when rendered,
                        // so it targets the latest selected row. The relative path resolves
                        // against the app's base URI, and the arguments false, false give in-app
                        // navigation that adds a history entry.
                        contentBuilder.AddComponentParameter(79, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() =>
                            navigationManager.NavigateTo("areas/configuration/edit/" + selectedConfiguration.Id.ToString(), false, false))));
                        contentBuilder.AddComponentParameter(80, "IsPrimary", false);
                        contentBuilder.AddAttribute(81, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddContent(82, "Edit");
                        }));
                        contentBuilder.CloseComponent();

                        contentBuilder.OpenComponent<SfButton>(84);
                        contentBuilder.AddComponentParameter(85, "IconCss", "e-icons e-eye");
                        // Opens the operation availability page, served by the Operations
                        // component, for the selected configuration's Id.
                        contentBuilder.AddComponentParameter(86, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() =>
                            navigationManager.NavigateTo("areas/configuration/localOperationAvailability/" + selectedConfiguration.Id.ToString(), false, false))));
                        contentBuilder.AddComponentParameter(87, "IsPrimary", false);
                        contentBuilder.AddAttribute(88, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddContent(89, "Operations");
                        }));
                        contentBuilder.CloseComponent();

                        contentBuilder.OpenComponent<SfButton>(91);
                        contentBuilder.AddComponentParameter(92, "IconCss", "e-icons e-trash");
                        contentBuilder.AddComponentParameter(93, "CssClass", "e-danger");
                        // Deletion is delegated to the inherited DeleteConfiguration. The
                        // selection is cleared only when that call returns true, so after a
                        // refused or failed delete the action card stays on the same row.
                        contentBuilder.AddComponentParameter(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(async () =>
                        {
                            if (await DeleteConfiguration(selectedConfiguration))
                            {
                                selectedConfiguration = null;
                            }
                        })));
                        contentBuilder.AddComponentParameter(95, "IsPrimary", false);
                        contentBuilder.AddAttribute(96, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddContent(97, "Delete");
                        }));
                        contentBuilder.CloseComponent();
                    }));
                    cardBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        void AddNew()
        {
            // Navigates to the create route in-app; the interpolated string has no placeholders,
            // so the path is fixed.
            navigationManager.NavigateTo($"areas/configuration/create", false, false);
        }

        /// <summary>
        /// Called by the grid's RowSelected event, with the clicked row in obj.Data.
        /// </summary>
        private async Task RowSelect(RowSelectEventArgs<Model.ADConnectorConfiguration> obj)
        {
            selectedConfiguration = obj.Data;
            // InvokeAsync runs StateHasChanged on the component's dispatcher, and that render
            // shows or updates the action card.
            await InvokeAsync(StateHasChanged);
        }
    }
}
