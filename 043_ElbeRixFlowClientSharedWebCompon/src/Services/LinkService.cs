using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Link;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

public class LinkService(INavigationManager navigationManager) : ILinkHandlingService
{
    private readonly INavigationManager _navigationManager = navigationManager;

    public async void HandleLink(string uri, LinkType type)
    {
        // In map values '|' is a separator and becomes a space, so "Main St|Springfield" is
        // queried as "Main St Springfield".
        var formattedUri = type switch
        {
            LinkType.Map => $"https://maps.google.com/?q={uri.Replace('|', ' ')}",
            LinkType.Phone => $"tel:{uri}",
            LinkType.Mail => $"mailto:{uri}",
            LinkType.Web => HandleWebLink(uri),
            LinkType.WebExternal => HandleWebLink(uri),
            _ => uri
        };
        
        await _navigationManager.OpenNewTab(formattedUri);
    }

    private string HandleWebLink(string uri)
    {
        if (!Uri.IsWellFormedUriString(uri, UriKind.Absolute) &&
            !uri.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase) &&
            !uri.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
        {
            uri = "https://" + uri;
        }
        
        return uri;
    }
}
