/*
 * Serves navigation items and their portlet containers under api/navigationItems. The list and
 * container reads load the caller's session from the session cache through the SessionContext
 * inherited from BaseController. Admins get the unfiltered results, and other callers get results
 * filtered by their session roles. Reads of one item, by numeric or unique string id, go straight
 * to the service without a session lookup. Create, update and delete carry NcAuthorize.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.PortletContainer;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Services.Authentication;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.NavigationItems
{
    [Route("api/navigationItems")]
    public class NavigationItemsController : BaseController
    {
        private readonly IPersonalizedNavigationItemService navigationItemService;
        private readonly ISessionCache sessionCache;
        private readonly IHierarchicalEntityService<PortletContainerDto> portletContainerHierarchicalEntityService;

        public NavigationItemsController(
            IHeaders headers,
            IPersonalizedNavigationItemService navigationItemService,
            ISessionCache sessionCache,
            IHeadersReader headersReader,
            IHierarchicalEntityService<PortletContainerDto> portletContainerHierarchicalEntityService)
            : base(headers, headersReader)
        {
            this.navigationItemService = navigationItemService ?? throw new ArgumentNullException(nameof(navigationItemService));
            this.sessionCache = sessionCache ?? throw new ArgumentNullException(nameof(sessionCache));
            this.portletContainerHierarchicalEntityService = portletContainerHierarchicalEntityService;
        }

        [HttpGet]
        public async Task<List<NavigationItemDto>> Get()
        {
            // The cached session supplies IsAdmin and Roles, which decide between the unfiltered
            // and the role-filtered service overload.
            var session = await sessionCache.GetAsync(SessionContext);

            // Admins skip role filtering through the parameterless overload.
            if (session.IsAdmin)
            {
                return navigationItemService.GetPersonalizedItems();
            }

            return navigationItemService.GetPersonalizedItems(session.Roles);
        }

        [HttpGet("{id}")]
        public NavigationItemDto Get(int id) => navigationItemService.Get(id);

        [HttpGet("portletContainers/{navigationItemId}/")]
        public async Task<List<PortletContainerDto>> GetPortletContainers(int navigationItemId)
        {
            var session = await sessionCache.GetAsync(SessionContext);

            // Same admin rule as the item list: admins get every container of the navigation item,
            // and others only those matching their roles.
            return session.IsAdmin
                ? portletContainerHierarchicalEntityService.GetMany(navigationItemId)
                : portletContainerHierarchicalEntityService.GetMany(navigationItemId, session.Roles);
        }

        [HttpGet("getByUniqueId/{id}")]
        public NavigationItemDto GetByUniqueId(string id) => this.navigationItemService.Get(id);

        [HttpPost]
        [NcAuthorize]
        public int Post([FromBody] NavigationItemDto item) => navigationItemService.Add(item, null).Id;

        [HttpPut]
        [NcAuthorize]
        public void Put([FromBody] NavigationItemDto item) => navigationItemService.Update(item);

        [HttpDelete("{id}")]
        [NcAuthorize]
        public void Delete(int id) => navigationItemService.Delete(id);
    }
}
