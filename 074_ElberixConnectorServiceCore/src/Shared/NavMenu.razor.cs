/*
 * Renders the side navigation. A top bar holds an optional logo, the species name and a toggle
 * button, followed by a collapsible list of three fixed links and any items from
 * INavigationItemService. The logo path is looked up once per process: OnInitialized calls
 * GetNavbarLogoPathAsync, which probes for a PNG and then an SVG logo with HEAD requests through
 * WebFileExists, stores the result in a static field and re-renders. The toggle button and any
 * click inside the list flip collapseNavMenu, and the list's class follows that flag.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace Elberix.Connector.Service.Core.Shared
{
    
    public class NavMenu : ComponentBase
    {
        /// <summary>
        /// Starts true, so the list is collapsed on first render.
        /// </summary>
        private bool collapseNavMenu = true;

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IHttpClientFactory ClientFactory { get; set; }

        [Inject]
        private INavigationItemService ItemService { get; set; }

        [Inject]
        private IConnectorServiceInformation connector { get; set; }

        /// <summary>
        /// Collapsed gives the class "collapse". Expanded gives null, so the list div carries no
        /// class.
        /// </summary>
        private string NavMenuCssClass => collapseNavMenu ? "collapse" : null;

        /// <summary>
        /// Static, so every menu instance in the process shares it. Null means it has not been
        /// looked up yet. An empty string means it was looked up and no logo was found; that hides
        /// the img and stops any further lookups.
        /// </summary>
        private static string navbarLogoPath;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "top-row pl-4 navbar navbar-dark");
            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "class", "navbar-brand-logo");
            // IsNullOrWhiteSpace covers both the unset case and the no-logo case, so the img is
            // added only when a file was found.
            if (!string.IsNullOrWhiteSpace(navbarLogoPath))
            {
                builder.OpenElement(4, "img");
                builder.AddAttribute(5, "class", "navbar-logo");
                builder.AddAttribute(6, "src", navbarLogoPath);
                builder.CloseElement();
            }
            builder.OpenElement(7, "a");
            builder.AddAttribute(8, "class", "navbar-brand");
            builder.AddAttribute(9, "href");
            builder.AddContent(10, connector.SpeciesFriendlyName);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n\r\n    ");
            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "class", "navbar-toggler");
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleNavMenu));
            builder.AddMarkupContent(15, "<span class=\"navbar-toggler-icon\"></span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(16, "\r\n\r\n");

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", NavMenuCssClass);
            // Clicking anywhere in the list, a link included, also toggles it, so picking an entry
            // collapses the menu again.
            builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleNavMenu));
            builder.OpenElement(20, "ul");
            builder.AddAttribute(21, "class", "nav flex-column");

            builder.OpenElement(22, "li");
            builder.AddAttribute(23, "class", "nav-item px-3");
            builder.OpenComponent<NavLink>(24);
            builder.AddComponentParameter(25, "class", "nav-link");
            builder.AddComponentParameter(26, "href", "areas/flowserver/index");
            builder.AddComponentParameter(27, "Match", NavLinkMatch.All);
            builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(29, "\r\n                Flow Servers\r\n            ")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(30, "\r\n        ");

            builder.OpenElement(31, "li");
            builder.AddAttribute(32, "class", "nav-item px-3");
            builder.OpenComponent<NavLink>(33);
            builder.AddComponentParameter(34, "class", "nav-link");
            builder.AddComponentParameter(35, "href", "areas/execution/queuemonitor");
            builder.AddComponentParameter(36, "Match", NavLinkMatch.All);
            builder.AddComponentParameter(37, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(38, "\r\n                Exec. monitor\r\n            ")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(39, "\r\n        ");

            builder.OpenElement(40, "li");
            builder.AddAttribute(41, "class", "nav-item px-3");
            builder.OpenComponent<NavLink>(42);
            builder.AddComponentParameter(43, "class", "nav-link");
            builder.AddComponentParameter(44, "href", "areas/logging/livelogging");
            builder.AddComponentParameter(45, "Match", NavLinkMatch.All);
            builder.AddComponentParameter(46, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(47, "\r\n                Live Log\r\n            ")));
            builder.CloseComponent();
            builder.CloseElement();

            // Extra items follow the three fixed links. Every iteration reuses sequence numbers 48
            // to 55, so the renderer matches items by position.
            foreach (var item in ItemService.GetItems())
            {
                builder.OpenElement(48, "li");
                builder.AddAttribute(49, "class", "nav-item px-3");
                builder.OpenComponent<NavLink>(50);
                builder.AddComponentParameter(51, "class", "nav-link");
                builder.AddComponentParameter(52, "href", item.Url);
                builder.AddComponentParameter(53, "Match", NavLinkMatch.All);
                // The lambda captures this iteration's item, so each link shows its own Name as
                // text, not as markup.
                builder.AddComponentParameter(54, "ChildContent", (RenderFragment)(content => content.AddContent(55, item.Name)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async void OnInitialized()
        {
            // Timing - wait for previous tasks before continuing.
            await base.OnInitializedAsync();
            // The razor component will be rendered before OnInitializedAsync has
            // completed, so wait for it in a separate task to not delay rendering.
            if (navbarLogoPath == null)
            {
                try
                {
                    var promise = GetNavbarLogoPathAsync();
                    navbarLogoPath = await promise;
                    // Re-renders with the stored path. An empty result is stored too, so no later
                    // instance probes again.
                    StateHasChanged();
                }
                catch (Exception)
                {
                    // The path stays unset, so the menu renders without a logo and a later
                    // instance looks it up again.
                }
            }
        }

        private void ToggleNavMenu()
        {
            // Flips between collapsed and expanded. The class changes on the re-render that the
            // event callback triggers after this runs.
            collapseNavMenu = !collapseNavMenu;
        }

        private async Task<string> GetNavbarLogoPathAsync()
        {
            // Returns the cached path when another instance has already stored one.
            if (navbarLogoPath != null)
            {
                return navbarLogoPath;
            }

            // The trailing slash of the base URI is trimmed before "/img/" is appended, so a base
            // of .../app/ yields .../app/img/navbar-logo.png.
            var baseUrl = NavigationManager.BaseUri.TrimEnd('/');
            var pngRelPath = $"{baseUrl}/img/navbar-logo.png";
            var svgRelPath = $"{baseUrl}/img/navbar-logo.svg";

            // The PNG is checked first and wins when both files exist. The SVG is requested only
            // when the PNG is missing.
            var pngExists = await WebFileExists(pngRelPath);
            if (pngExists)
            {
                return pngRelPath;
            }

            var svgExists = await WebFileExists(svgRelPath);
            if (svgExists)
            {
                return svgRelPath;
            }

            // Empty rather than null when neither file exists, so the caller records that the
            // lookup is done.
            return string.Empty;
        }

        /// <summary>
        /// Check whether the url references an existing file on the web.
        /// The url can be absolute or a relative path.
        /// This works for asp.net core static files inside the 'wwwroot' folder.
        /// </summary>
        private async Task<bool> WebFileExists(string url)
        {
            var appUri = ClientFactory.CreateClient().BaseAddress;
            using var client = ClientFactory.CreateClient();
            try
            {
                // A HEAD request asks for the status only, not the file body. Any success status
                // counts as the file existing, and 404 or any other failure status as missing.
                var result = await client.SendAsync(new HttpRequestMessage(HttpMethod.Head, url));
                return result.IsSuccessStatusCode;
            }
            catch (HttpRequestException)
            {
                // Connection failures count as missing. Other exceptions, such as the cancellation
                // a timeout raises, propagate to the caller.
                return false;
            }
        }
    }
}
