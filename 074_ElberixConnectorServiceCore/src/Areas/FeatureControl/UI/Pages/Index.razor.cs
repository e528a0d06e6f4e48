/*
 * Admin page that lists feature flags in a grid and lets the user choose which partners and
 * partner configurations each flag is enabled for. Selecting a grid row calls RowSelect, which
 * loads every partner plus the internal partner and its configurations into a checkbox tree,
 * pre-checking the items the flag already enables. Save rebuilds the flag's EnabledPartners from
 * the checked tree items and writes it through the repository. The handlers and the hand-built
 * render tree share selectedFeatureFlag, categories and checkedValues. Every service call uses one
 * cancellation token, which Dispose cancels.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.FeatureControl.Model;
using Elberix.Connector.Service.Core.Areas.FeatureControl.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.FeatureControl.UI.Pages
{
    [Route("/areas/featurecontrol/index")]
    [Route("/areas/featurecontrol")]
    public sealed class Index : ComponentBase, IDisposable
    {
        /// <summary>
        /// Shared by every async service call on the page; cancelled in Dispose so loads still
        /// running after the component goes away are told to stop.
        /// </summary>
        private readonly CancellationTokenSource cts = new();
        private IList<FeatureFlag> featureFlags;
        private List<PartnersAndConfigurations> categories;
        /// <summary>
        /// Holds a mix of PartnersAndConfigurations and ConfigRelatedToPartner objects; Save tells
        /// them apart by type.
        /// </summary>
        private List<object> checkedValues = new();
        private RadzenDataGrid<FeatureFlag> featureFlagGrid;
        private FeatureFlag selectedFeatureFlag;

        [Inject] private IFeatureFlagService FeatureFlagService { get; set; }
        [Inject] private IBasicConfigurationSupportService BasicConfigurationSupportService { get; set; }
        [Inject] private IPartnerManagementQueueService PartnerManagementQueueService { get; set; }
        [Inject] private IFeatureFlagRepository FeatureFlagRepository { get; set; }
        [Inject] private NotificationService NotificationService { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // Until this completes featureFlags stays null and BuildFeatureFlagContent shows the
            // loading text instead of the grid.
            featureFlags = await FeatureFlagService.ListFeatures(cts.Token);
        }

        /// <summary>
        /// Bound to the tree's CheckedValues; the setter copies the tree's enumerable into a new
        /// list with ToList.
        /// </summary>
        private IEnumerable<object> CheckedValues
        {
            get
            {
                return checkedValues;
            }
            set
            {
                checkedValues = value.ToList();
            }
        }

        /// <summary>
        /// Builds the tree data and the initial checks for the chosen flag into local lists first,
        /// and assigns them to the shared fields only at the end.
        /// </summary>
        private async Task RowSelect(FeatureFlag featureFlag)
        {
            selectedFeatureFlag = featureFlag;
            // Clearing the checks before the first await keeps checks from the previously selected
            // flag from showing against the new one while the load runs.
            checkedValues = new();
            var newCheckedValues = new List<object>();

            List<IPartner> partnerList = (await PartnerManagementQueueService.ListPartners(cts.Token)).ToList();
            // The internal partner is appended after the listed partners, so it always appears as
            // the last tree node and can be enabled like any other.
            partnerList.Add(Areas.Partner.Model.Partner.InternalPartner);

            var newCategories = new List<PartnersAndConfigurations>();
            foreach (var partner in partnerList)
            {
                // Each partner gets its own request context with a fresh correlation id, so every
                // configuration lookup is a separate request.
                var requestContext = new RequestContext { Partner = partner, CorrelationId = Guid.NewGuid() };
                List<ConfigRelatedToPartner> configurations = (await BasicConfigurationSupportService.ListConfigurations(requestContext, cts.Token))
                        .Select(c => new ConfigRelatedToPartner { Configuration = c, Partner = partner })
                        .ToList();

                var mappedToDataView = new PartnersAndConfigurations
                {
                    Partner = partner,
                    Configurations = configurations
                };
                newCategories.Add(mappedToDataView);

                // Initialize the UI.
                var enabledPartner = featureFlag.EnabledPartners.FirstOrDefault(p => p.Partner.Id == partner.Id);
                // Only partners already in the flag's EnabledPartners are pre-checked, matched by
                // Id rather than by object reference.
                if (enabledPartner != null)
                {
                    // Make the UI select this.
                    newCheckedValues.Add(mappedToDataView);

                    // An enabled configuration with no matching Id among this partner's listed
                    // configurations is skipped and does not appear as checked.
                    foreach (var enabledConfiguration in enabledPartner.EnabledConfigurations)
                    {
                        // Make the UI select this too.
                        var matchingConfiguration = configurations
                            .FirstOrDefault(c => c.Configuration.Id == enabledConfiguration.Id);

                        if (matchingConfiguration != null)
                        {
                            newCheckedValues.Add(matchingConfiguration);
                        }
                    }
                }
            }

            // If another row was selected while the awaits above were running, selectedFeatureFlag
            // no longer equals this flag; the results are dropped so they cannot overwrite the
            // newer selection.
            if (selectedFeatureFlag != featureFlag)
            {
                return;
            }

            categories = newCategories;
            checkedValues = newCheckedValues;

            // Runs the re-render through the component's dispatcher, because execution can resume
            // off it after the awaits.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Replaces the flag's enabled set with what is checked now. For example, if partner A and
        /// configuration X of partner B are checked, the result is A with no configurations plus B
        /// with X. B is created on demand because its own node was not checked.
        /// </summary>
        async Task Save()
        {
            // This is the same object held in featureFlags, so the grid's in-memory data changes
            // even if UpdateAsync later fails.
            selectedFeatureFlag.EnabledPartners = new List<EnabledPartner>();

            // First: all partners.
            foreach (var checkedValue in CheckedValues.OfType<PartnersAndConfigurations>())
            {
                selectedFeatureFlag.EnabledPartners.Add(new EnabledPartner
                {
                    Partner = checkedValue.Partner
                });
            }

            // Second: all configurations.
            foreach (var checkedValue in CheckedValues.OfType<ConfigRelatedToPartner>())
            {
                // Partners are added in the first loop so that configurations attach to an
                // existing entry; the match is by partner Id.
                EnabledPartner enabledPartner = selectedFeatureFlag.EnabledPartners.FirstOrDefault(p => p.Partner.Id == checkedValue.Partner.Id);
                if (enabledPartner == null)
                {
                    enabledPartner = new EnabledPartner { Partner = checkedValue.Partner };
                    selectedFeatureFlag.EnabledPartners.Add(enabledPartner);
                }

                enabledPartner.EnabledConfigurations.Add(checkedValue.Configuration);
            }

            await FeatureFlagRepository.UpdateAsync(selectedFeatureFlag, cts.Token);

            NotificationService.Notify(NotificationSeverity.Success, "Saved", "", 3000);
        }

        /// <summary>
        /// Cancels before disposing so that pending awaits observe the cancellation.
        /// </summary>
        public void Dispose()
        {
            cts.Cancel();
            cts.Dispose();
        }

        /// <summary>
        /// Sequence numbers are fixed per source position so the renderer can diff consistently;
        /// the page content appears only to users who pass the IsAdmin policy.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h1>Feature flags</h1>\r\n\r\n");
            builder.OpenComponent<AuthorizeView>(1);
            builder.AddAttribute(2, "Policy", "IsAdmin");
            // The authentication state is not used; the same content fragment is returned for any
            // authorized user.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<AuthenticationState>)(context => BuildFeatureFlagContent));
            builder.CloseComponent();
        }

        private void BuildFeatureFlagContent(RenderTreeBuilder builder)
        {
            if (featureFlags == null)
            {
                builder.AddMarkupContent(4, "<p><em>Loading...</em></p>");
                return;
            }

            builder.OpenComponent<RadzenDataGrid<FeatureFlag>>(5);
            builder.AddAttribute(6, "AllowFiltering", true);
            builder.AddAttribute(7, "AllowPaging", true);
            builder.AddAttribute(8, "PageSize", 20);
            builder.AddAttribute(9, "AllowSorting", true);
            builder.AddAttribute(10, "SelectionMode", DataGridSelectionMode.Single);
            builder.AddAttribute(11, "RowSelect", EventCallback.Factory.Create<FeatureFlag>(this, RowSelect));
            builder.AddAttribute(12, "Data", featureFlags);
            builder.AddAttribute(13, "Columns", (RenderFragment)BuildColumns);
            // Stores the rendered grid instance in featureFlagGrid.
            builder.AddComponentReferenceCapture(38, value => featureFlagGrid = (RadzenDataGrid<FeatureFlag>)value);
            builder.CloseComponent();

            // With an empty list only the grid is shown, without the details area.
            if (featureFlags.Any())
            {
                builder.AddMarkupContent(39, "<br>");
                builder.OpenElement(40, "div");
                builder.AddAttribute(41, "class", "details-view col-12");
                builder.AddMarkupContent(42, "<hr>");
                if (selectedFeatureFlag != null)
                {
                    builder.OpenComponent<RadzenPanel>(43);
                    builder.AddAttribute(44, "ChildContent", (RenderFragment)BuildDetails);
                    builder.CloseComponent();
                }
                else
                {
                    builder.AddMarkupContent(71, "<div><h3>No feature flag selected</h3></div>");
                }
                builder.CloseElement();
            }
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenDataGridColumn<FeatureFlag>>(14);
            builder.AddAttribute(15, "Width", "50px");
            builder.AddAttribute(16, "Title", "#");
            builder.AddAttribute(17, "Frozen", true);
            builder.AddAttribute(18, "Filterable", false);
            builder.AddAttribute(19, "Sortable", false);
            builder.AddAttribute(20, "TextAlign", TextAlign.Center);
            builder.AddAttribute(21, "Template", (RenderFragment<FeatureFlag>)(data => rowBuilder =>
            {
                // The number comes from the flag's position in featureFlags, not its displayed
                // position; the third item in the list shows 3 even after sorting or filtering.
                rowBuilder.AddContent(22, featureFlags.IndexOf(data) + 1);
            }));
            builder.CloseComponent();

            builder.OpenComponent<RadzenDataGridColumn<FeatureFlag>>(24);
            builder.AddAttribute(25, "Property", "Name");
            builder.AddAttribute(26, "Title", "Name");
            builder.AddAttribute(27, "Frozen", false);
            builder.CloseComponent();

            builder.OpenComponent<RadzenDataGridColumn<FeatureFlag>>(29);
            builder.AddAttribute(30, "Width", "250px");
            builder.AddAttribute(31, "Property", "Description");
            builder.AddAttribute(32, "Title", "Description");
            builder.CloseComponent();

            builder.OpenComponent<RadzenDataGridColumn<FeatureFlag>>(34);
            builder.AddAttribute(35, "Width", "250px");
            builder.AddAttribute(36, "Property", "RequiresServiceRestart");
            builder.AddAttribute(37, "Title", "Service restart required");
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows a two-level tree: partners labelled by PartnerName with Configurations as
        /// children, and configurations as leaves, followed by a Save button.
        /// </summary>
        private void BuildDetails(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenTree>(45);
            builder.AddAttribute(46, "AllowCheckBoxes", true);
            builder.AddAttribute(47, "Style", "width: 100%; height: 500px");
            builder.AddAttribute(48, "Data", categories);
            // Turned off so that checking a partner does not check its configurations; each node
            // is checked on its own and Save records them independently.
            builder.AddAttribute(49, "AllowCheckChildren", false);
            builder.AddAttribute(50, "CheckedValues", CheckedValues);
            // Goes through the CheckedValues setter so the shared list is replaced by a copy on
            // each change.
            builder.AddAttribute(51, "CheckedValuesChanged", EventCallback.Factory.Create<IEnumerable<object>>(this, value => { CheckedValues = value; }));
            builder.AddAttribute(52, "ChildContent", (RenderFragment)(levelBuilder =>
            {
                levelBuilder.OpenComponent<RadzenTreeLevel>(53);
                levelBuilder.AddAttribute(54, "TextProperty", "PartnerName");
                levelBuilder.AddAttribute(55, "ChildrenProperty", "Configurations");
                levelBuilder.CloseComponent();

                levelBuilder.OpenComponent<RadzenTreeLevel>(57);
                levelBuilder.AddAttribute(58, "TextProperty", "ConfigurationName");
                levelBuilder.AddAttribute(59, "HasChildren", (Func<object, bool>)(product => false));
                levelBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "row justify-content-center");
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "col-md-12 d-flex align-items-end justify-content-center");
            builder.AddAttribute(65, "style", "margin-top: 16px;");
            builder.OpenComponent<RadzenButton>(66);
            builder.AddAttribute(67, "ButtonType", ButtonType.Button);
            builder.AddAttribute(68, "Icon", "save");
            builder.AddAttribute(69, "Text", "Save");
            builder.AddAttribute(70, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Top-level tree node; PartnerName exists so the tree can bind its text by property name.
        /// </summary>
        private class PartnersAndConfigurations
        {
            public IPartner Partner { get; set; }
            public string PartnerName => this.Partner.Name;
            public List<ConfigRelatedToPartner> Configurations { get; set; }
        }

        /// <summary>
        /// Leaf tree node; it keeps its partner so Save can group the configuration under the right
        /// EnabledPartner.
        /// </summary>
        private class ConfigRelatedToPartner
        {
            public string ConfigurationName => this.Configuration.Name;
            public ConnectorConfigurationSlim Configuration { get; set; }
            public IPartner Partner { get; set; }
        }
    }
}
