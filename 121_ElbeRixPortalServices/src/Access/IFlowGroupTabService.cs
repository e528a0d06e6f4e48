/*
 * Contract for listing tabs with their link state for a role path and for saving that path's tab
 * set.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DTO.Access;

namespace ElbeRix.Portal.Services.Access
{
    public interface IFlowGroupTabService
    {
        IList<FlowGroupTabDto> GetFlowGroupTabs(string path);

        void SaveGroup(string path, List<int> tabIds);
    }
}
