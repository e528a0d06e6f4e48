/*
 * Declares a record of id pairs for imported portlets, portlet containers and navigation items.
 * Add methods store a new id against an old one, and the old id may be null for containers and
 * navigation items. The getters look up either side and return a nullable int.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers
{
    public interface IImportMapper
    {
        // Setters
        void AddPortletIdMapper(int newId, int oldId);
        void AddPortletContainerIdMapper(int newId, int? oldId);
        void AddNavigationItemIdMapper(int newId, int? oldId);

        // Getters
        int? GetPortletOldIdValue(int newId);
        int? GetPortletNewIdValue(int oldId);
        int? GetPortletContainerOldIdValue(int oldId);
        int? GetNavigationItemOldIdValue(int oldId);

        // Getters-Internal
        IEnumerable<int> NavigationItemNewIds { get; }
        IEnumerable<int> PortletNewIds { get; }
        Dictionary<int, int> MappedPortletsDict { get; }
    }
}
