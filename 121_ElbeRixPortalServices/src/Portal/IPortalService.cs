/*
 * Contract for reading the portal as a caller-chosen type or for a given user and roles, plus add,
 * update, existence check and identifier lookup.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DTO;

namespace ElbeRix.Portal.Services.Portal
{
    public interface IPortalService
    {
        T Get<T>();

        PortalBaseDto GetPortalForView(string userName, List<string> Roles);

        void Update(int id, PortalDto portalDto);

        void Add(PortalDto portalDto);

        bool Exists();

        int GetPortalIdentifier();
    }
}
