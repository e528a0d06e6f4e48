/*
 * Renders the page footer with the service's display name, a shortened version, the machine name
 * and the current year. OnInitialized works out the version and host strings once. BuildRenderTree
 * then picks one of two layouts by the prerelease flag, and the prerelease layout also highlights
 * the version suffix.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Elberix.Connector.Service.Core.Shared
{
    
    public class Footer : ComponentBase
    {
        [Inject]
        private IConnectorServiceInformation ConnectorServiceInformation { get; set; }
        private string hostname = "";
        private string versionString = "";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "copyright-footer");
            // The two branches use separate sequence numbers, 2 to 13 and 14 to 22, so the
            // renderer never matches frames of one layout against the other.
            if (ConnectorServiceInformation.IsPrerelease)
            {
                builder.OpenElement(2, "small");
                builder.AddContent(3, ConnectorServiceInformation.DisplayName);
                builder.AddContent(4, " Version: ");
                builder.AddContent(5, versionString);
                builder.OpenElement(6, "mark");
                builder.AddAttribute(7, "class", "prerelease-text");
                // The suffix sits in a mark element with class prerelease-text right after the
                // version, followed by "@" and the host.
                builder.AddContent(8, ConnectorServiceInformation.VersionSuffix);
                builder.CloseElement();
                builder.AddContent(9, "@");
                builder.AddContent(10, hostname);
                builder.AddContent(11, " © Copyright ");
                // The year is read on every render, using invariant culture so it prints as plain
                // digits.
                builder.AddContent(12, System.DateTime.Now.Year.ToString(CultureInfo.InvariantCulture));
                builder.AddContent(13, ", Elberix AB");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(14, "small");
                builder.AddContent(15, ConnectorServiceInformation.DisplayName);
                builder.AddContent(16, " Version: ");
                builder.AddContent(17, versionString);
                builder.AddContent(18, "@");
                builder.AddContent(19, hostname);
                builder.AddContent(20, ", © Copyright ");
                builder.AddContent(21, System.DateTime.Now.Year.ToString(CultureInfo.InvariantCulture));
                builder.AddContent(22, ", Elberix AB");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            versionString = ConnectorServiceInformation.Version;
            if (System.Version.TryParse(ConnectorServiceInformation.Version, out var version))
            {
                versionString = version.ToString(3);
            }
            try
            {
                hostname = System.Environment.MachineName;
            }
            catch
            {
                // MachineName can throw, so the footer shows "unknown" and still renders.
                hostname = "unknown";
            }
            
        }
    }
}
