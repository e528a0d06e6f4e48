/*
 * Reads and saves which portal tabs are linked to a role path through FlowGroupTab rows.
 * GetFlowGroupTabs maps every tab to a DTO and marks the linked ones. SaveGroup makes the stored
 * links for one path match a list of tab ids and commits once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO.Access;

namespace ElbeRix.Portal.Services.Access
{
    public class FlowGroupTabService : IFlowGroupTabService
    {
        private readonly PortalUnitOfWork portalUnitOfWork;

        public FlowGroupTabService(PortalUnitOfWork portalUnitOfWork)
        {
           
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public IList<FlowGroupTabDto> GetFlowGroupTabs(string path)
        {
            // AsEnumerable pulls all tabs into memory, so the AutoMapper mapping runs there and
            // not in the query.
            var tabs = portalUnitOfWork.TabRepository.Get().AsEnumerable().Select(Mapper.Map<FlowGroupTabDto>).ToList();
            var flowGroupTabs = portalUnitOfWork.FlowGroupTabRepository.Get().Where(x => x.RolePath == path)
                .Select(x => x.TabId).ToHashSet();

            foreach (var tab in tabs.Where(tab => flowGroupTabs.Contains(tab.Id)))
            {
                tab.IsSelected = true;
            }

            return tabs.ToList();
        }

        public void SaveGroup(string path, List<int> tabIds)
        {
            // Example: path links {1, 2} and tabIds [2, 3]: tab 1's link is deleted here, 2 is
            // kept and 3 is added below. An empty tabIds removes every link for the path.
            var toDelete = portalUnitOfWork.FlowGroupTabRepository.Get().Where(x => x.RolePath == path && !tabIds.Contains(x.TabId)).ToList();
            portalUnitOfWork.FlowGroupTabRepository.Delete(toDelete);

            // This filter is the complement of the delete filter, so rows removed above would not
            // match it anyway.
            var toCheck = portalUnitOfWork.FlowGroupTabRepository.Get().Where(x => x.RolePath == path && tabIds.Contains(x.TabId)).Select(x=>x.TabId)
                .ToHashSet();

            // Lazy; it is evaluated in the loop after toCheck is built. A tab id repeated in
            // tabIds and not yet linked is added once per repetition.
            var toAdd = tabIds.Where(id => !toCheck.Contains(id));

            foreach (var id in toAdd)
            {
                portalUnitOfWork.FlowGroupTabRepository.Add(new FlowGroupTab {TabId = id, RolePath = path});
            }

            portalUnitOfWork.Commit();
        }
    }
}
