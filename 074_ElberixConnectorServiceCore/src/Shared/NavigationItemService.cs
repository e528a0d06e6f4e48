/*
 * Supplies no extra navigation items: GetItems returns a new empty list on each call, so the menu
 * shows only its fixed links.
 */
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Shared
{
    internal class NavigationItemService : INavigationItemService
    {

        public IList<NavigationItem> GetItems()
        {

            return new List<NavigationItem>();
        }
    }

    public class NavigationItem
    {
        public string Url { get; set; }
        public string Name { get; set; }
    }
}
