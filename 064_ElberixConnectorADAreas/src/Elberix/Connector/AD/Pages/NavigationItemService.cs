using Elberix.Connector.Service.Core.Shared;

namespace Elberix.Connector.AD.Pages;

/// <summary>
/// This is the navigation information
/// </summary>
public class NavigationItemService : INavigationItemService
{
    /// <summary>
    /// These are the items we add to the navigation.
    /// </summary>
    /// <returns></returns>
    public IList<NavigationItem> GetItems()
    {
        // A new list is built on every call, so a caller may change it without affecting others.
        // The entries open the configuration list and the API access pages.
        return new List<NavigationItem>()
        {
            new NavigationItem()
                {
                    Name = "Configurations",
                    Url = "areas/configuration/index",
                },
            new NavigationItem()
            {
                Name = "API Access",
                Url = "/areas/apipartner",
            }
        };
    }
}
