/*
 * Copies a tab DTO's editable fields onto the tab entity and reconciles its flow groups with the
 * DTO's role list: roles without a group are added, and groups whose role is absent are removed.
 */
using System.Linq;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DTO;

namespace ElbeRix.Portal.Services.Tab.TabProperty
{
    public class TabPropertyUpdater : ITabPropertyUpdater
    {
        public void Update(DAL.Entities.Portal.Tab tab, TabDto tabDto)
        {
            tab.Title = tabDto.Title;
            tab.InternalName = tabDto.InternalName;
            tab.Description = tabDto.Description;
            tab.TimeWithoutRefresh = tabDto.TimeWithoutRefresh;

            // A null role list leaves the groups as they are, while an empty list removes them
            // all.
            if (tabDto.FlowRoles is null) return;

            // A role listed twice finds the group added for its first occurrence, so each role
            // gets at most one new group.
            foreach (var flowRole in tabDto.FlowRoles)
            {
                var existingFlowRole =
                    tab.FlowGroups.FirstOrDefault(x => x.RolePath == flowRole);

                if (existingFlowRole == null)
                {
                    tab.FlowGroups.Add(new FlowGroupTab
                    {
                        RolePath = flowRole,
                        TabId = tab.Id
                    });
                }
            }

            // Ids are gathered first so the collection is not changed while it is being
            // enumerated.
            var deleteFlowGroupIds = (from flowGroupEntity in tab.FlowGroups
                                      where tabDto.FlowRoles.FirstOrDefault(x => x == flowGroupEntity.RolePath) == null
                                      select flowGroupEntity.Id).ToList();

            foreach (var flowGroupEntity in deleteFlowGroupIds.Select(deleteId => tab.FlowGroups.Single(x => x.Id == deleteId)))
            {
                tab.FlowGroups.Remove(flowGroupEntity);
            }
        }
    }
}
