/*
 * Contract for updating a portlet entity's properties from a portlet DTO.
 */
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DTO;

namespace ElbeRix.Portal.Services.Portlet.PortletProperty
{
    public interface IPortletPropertyUpdater
    {
        void Update(DAL.Entities.Portal.Portlet portlet, PortletDto portletDto);
    }
}
