using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers
{
    /// <summary>App Portal Import mapper.</summary>
    public class ImportMapper : IImportMapper
    {
        /// <summary>Portlet id mapper.</summary>
        private readonly Dictionary<int, int> portletIdMapper;

        /// <summary>Portlet containers id mapper.</summary>
        private readonly Dictionary<int, int> portletContainerIdMapper;

        /// <summary>Navigation id Mapper.</summary>
        private readonly Dictionary<int, int> navigationItemIdMapper;

        /// <summary>Initializes a new instance of the <see cref="ImportMapper"/> class.</summary>
        public ImportMapper()
        {
            // Each dictionary maps new id to old id, so lookups by new id are direct while lookups
            // by old id need a scan.
            this.portletIdMapper = new Dictionary<int, int>();
            this.portletContainerIdMapper = new Dictionary<int, int>();
            this.navigationItemIdMapper = new Dictionary<int, int>();
        }

        /// <summary>Gets the list of the portlet new ids.</summary>
        /// <value>A list of portlet ids.</value>
        public IEnumerable<int> PortletNewIds => this.portletIdMapper.Keys;

        /// <summary>Gets the list of the navigation item new ids.</summary>
        /// <value>A list of navigation item ids.</value>
        public IEnumerable<int> NavigationItemNewIds => this.navigationItemIdMapper.Keys;

        /// <summary>Gets the mapped portlets Ids dictionary.</summary>
        /// <value>The mapped portlets dictionary.</value>
        public Dictionary<int, int> MappedPortletsDict => this.portletIdMapper;

        /// <summary>Add a new portlet mapping.</summary>
        /// <param name="newId">New Id.</param>
        /// <param name="oldId">Old Id.</param>
        public void AddPortletIdMapper(int newId, int oldId)
        {
            // A new id keeps its first mapping; later calls with the same new id are ignored.
            if (!this.portletIdMapper.ContainsKey(newId))
            {
                this.portletIdMapper.Add(newId, oldId);
            }
        }

        /// <summary>Get the old id from the mapper with the new id.</summary>
        /// <param name="newId">New id.</param>
        /// <returns>The old id.</returns>
        public int? GetPortletOldIdValue(int newId)
        {
            return this.portletIdMapper.ContainsKey(newId) ? this.portletIdMapper[newId] : null;
        }

        /// <summary>Get the new id from the mapper with the old id.</summary>
        /// <param name="oldId">Old Id.</param>
        /// <returns>The new id.</returns>
        public int? GetPortletNewIdValue(int oldId)
        {
            // Several new ids can map to one old id; this returns only the first one found, which
            // depends on dictionary order.
            return this.portletIdMapper.ContainsValue(oldId)
                ? this.portletIdMapper.First(x => x.Value == oldId).Key
                : null;
        }

        /// <summary>Add a new portlet container id mapping.</summary>
        /// <param name="newId">New id.</param>
        /// <param name="oldId">Old id.</param>
        public void AddPortletContainerIdMapper(int newId, int? oldId)
        {
            // A missing old id means nothing to map, so no entry is made.
            if (!oldId.HasValue)
            {
                return;
            }

            if (!this.portletContainerIdMapper.ContainsKey(newId))
            {
                this.portletContainerIdMapper.Add(newId, oldId.Value);
            }
        }

        /// <summary>Get the portlet container old id from the mapper with the new id.</summary>
        /// <param name="newId">New id.</param>
        /// <returns>The old portlet container id.</returns>
        public int? GetPortletContainerOldIdValue(int newId)
        {
            return this.portletContainerIdMapper.ContainsKey(newId) ? this.portletContainerIdMapper[newId] : null;
        }

        /// <summary>Add a new navigation item id mapping.</summary>
        /// <param name="newId">New id.</param>
        /// <param name="oldId">Old id.</param>
        public void AddNavigationItemIdMapper(int newId, int? oldId)
        {
            // A missing old id means nothing to map, so no entry is made.
            if (!oldId.HasValue)
            {
                return;
            }

            if (!this.navigationItemIdMapper.ContainsKey(newId))
            {
                this.navigationItemIdMapper.Add(newId, oldId.Value);
            }
        }

        /// <summary>Get the navigation item old id from the mapper with the new id.</summary>
        /// <param name="newId">New id.</param>
        /// <returns>The old navigation item id.</returns>
        public int? GetNavigationItemOldIdValue(int newId)
        {
            return this.navigationItemIdMapper.ContainsKey(newId) ? this.navigationItemIdMapper[newId] : null;
        }
    }
}
