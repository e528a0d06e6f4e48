/*
 * Checks a tab internal name through the hierarchical entity service for TabDto, passing the
 * request's Id and Value to Exists and returning its bool.
 */
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Web.Helpers;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Portal.Web.Services.Validators
{
    using ElbeRix.Portal.Web.Requests.Validators;
    
    [NcAuthorize]
    public class TabInternalNameValidateStackService : Service
    {
        /// <summary>
        /// Despite the field name, this holds the service for TabDto entities.
        /// </summary>
        private readonly IHierarchicalEntityService<TabDto> _portletHierarchicalEntityService;

        public TabInternalNameValidateStackService(IHierarchicalEntityService<TabDto> portletHierarchicalEntityService)
        {
            if (portletHierarchicalEntityService == null)
                throw new System.ArgumentNullException("portletHierarchicalEntityService");

            _portletHierarchicalEntityService = portletHierarchicalEntityService;
        }

        public bool Post(TabInternalNameValidateRequest request)
        {
            // The result is returned unchanged. The Id lets the service consider the tab being
            // edited.
            return _portletHierarchicalEntityService.Exists(request.Id, request.Value);
        }
    }
}
