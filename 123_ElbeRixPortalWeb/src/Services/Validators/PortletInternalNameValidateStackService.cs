/*
 * Checks a portlet internal name through the hierarchical entity service for PortletDto, passing
 * both the request's Id and its Value to Exists and returning the bool unchanged.
 */
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Web.Helpers;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Portal.Web.Services.Validators
{
    using ElbeRix.Portal.Web.Requests.Validators;
    
    [NcAuthorize]
    public class PortletInternalNameValidateStackService : Service
    {
        private readonly IHierarchicalEntityService<PortletDto> _portletHierarchicalEntityService;

        public PortletInternalNameValidateStackService(IHierarchicalEntityService<PortletDto> portletHierarchicalEntityService)
        {
            if (portletHierarchicalEntityService == null)
                throw new System.ArgumentNullException("portletHierarchicalEntityService");

            _portletHierarchicalEntityService = portletHierarchicalEntityService;
        }

        public bool Post(PortletInternalNameValidateRequest request)
        {
            // The Id goes along with the name, so the service decides how the current entity is
            // treated.
            return _portletHierarchicalEntityService.Exists(request.Id, request.Value);
        }
    }
}
