/*
 * Supplies the connector's navigation menu as a fresh list with a single Configurations entry that
 * links to the configuration index page. Startup registers it only when the UI is enabled.
 */
using Elberix.Connector.Service.Core.Shared;
using System.Collections.Generic;

namespace Elberix.Connector.Database.Db2.Pages
{
    public class NavigationItemService : INavigationItemService
    {
        public IList<NavigationItem> GetItems()
        {
            return new List<NavigationItem>() 
            { 
                new NavigationItem()
                 {
                     Name = "Configurations",
                     Url = "areas/configuration/index"
                 }
            };
        }
    }
}
