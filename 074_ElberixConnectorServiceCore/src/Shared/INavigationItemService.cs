/*
 * Provides the navigation items for display, returned as an IList.
 */
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Shared
{
    public interface INavigationItemService
    {
        IList<NavigationItem> GetItems();
    }
}
