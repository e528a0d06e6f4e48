/*
 * Contract for updating a tab entity's properties from a tab DTO.
 */
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DTO;

namespace ElbeRix.Portal.Services.Tab.TabProperty
{
    public interface ITabPropertyUpdater
    {
        void Update(DAL.Entities.Portal.Tab tab, TabDto tabDto);
    }
}
