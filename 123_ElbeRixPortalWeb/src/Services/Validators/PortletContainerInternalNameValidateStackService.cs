/*
 * Checks a portlet container internal name through the hierarchical entity service for
 * PortletContainerDto, passing both the request's Id and its Value so the service can judge the
 * name for that entity.
 */
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Web.Helpers;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Portal.Web.Services.Validators
{
    using ElbeRix.Portal.Web.Requests.Validators;
    
    [NcAuthorize]
    public class PortletContainerInternalNameValidateStackService : Service
    {
        private readonly IHierarchicalEntityService<PortletContainerDto> _portletHierarchicalEntityService;

        public PortletContainerInternalNameValidateStackService(IHierarchicalEntityService<PortletContainerDto> portletHierarchicalEntityService)
        {
            if (portletHierarchicalEntityService == null)
                throw new System.ArgumentNullException("portletHierarchicalEntityService");

            _portletHierarchicalEntityService = portletHierarchicalEntityService;
        }

        public bool Post(PortletContainerInternalNameValidateRequest request)
        {
            // Both Id and Value are forwarded, and the result is returned unchanged.
            return _portletHierarchicalEntityService.Exists(request.Id, request.Value);
        }
    }
}
