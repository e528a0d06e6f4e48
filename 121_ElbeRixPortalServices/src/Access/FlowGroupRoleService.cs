/*
 * Builds role trees for flow group access, either passed through from the users-access service or
 * marked per tab. GetTabFlowRoles reads the role paths stored for one tab and fetches the role
 * trees for the session key. It then maps each tree through BuildTree and BuildTreeRole, which
 * copy the nodes recursively and flag a role as selected when its path was stored for the tab.
 * Stored paths and remote trees are matched only by exact string equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO.Access;

namespace ElbeRix.Portal.Services.Access
{
    public class FlowGroupRoleService : IFlowGroupRoleService
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly IUsersAccessService usersAccessService;

        public FlowGroupRoleService(PortalUnitOfWork portalUnitOfWork, IUsersAccessService usersAccessService)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.usersAccessService = usersAccessService ?? throw new ArgumentNullException(nameof(usersAccessService));
        }

        /// <summary>
        /// Returns the trees unchanged, with no selection flags.
        /// </summary>
        public IEnumerable<SharedRoleTree> GetFlowRoles(Guid sittingKey)
        {
            return usersAccessService.GetRoles(sittingKey);
        }

        public IEnumerable<PortalSharedRoleTree> GetTabFlowRoles(Guid sittingKey, int tabId)
        {
            var tabsSelectedRoles = portalUnitOfWork.FlowGroupTabRepository.Get().Where(x => x.TabId == tabId)
                .Select(x => x.RolePath).ToList();

            var roles = usersAccessService.GetRoles(sittingKey);

            return roles.Select(r => BuildTree(r, tabsSelectedRoles)).ToList();
        }

        /// <summary>
        /// Copies one tree's header fields; a null Roles list stays null instead of becoming empty.
        /// </summary>
        static PortalSharedRoleTree BuildTree(SharedRoleTree baseTree, List<string> selectedRoles)
        {
            return new PortalSharedRoleTree
            {
                Name = baseTree.Name,
                DisplayName = baseTree.DisplayName,
                InheritChildren = baseTree.InheritChildren,
                Roles = baseTree.Roles?.Select(br => BuildTreeRole(br, selectedRoles)).ToList()
            };
        }

        static PortalSharedRole BuildTreeRole(SharedRole baseRole, List<string> selectedRoles)
        {
            var treeRole = new PortalSharedRole()
            {
                DisplayName = baseRole.DisplayName,
                Path = baseRole.Path,
                Children = baseRole.Children.Select(x => BuildTreeRole(x, selectedRoles)).ToList()
            };

            // Example: if tab 5 has stored paths "Sales" and "Sales/Lead", only nodes whose Path
            // equals one of these exactly are selected, so letter case and trailing separators
            // matter.
            treeRole.IsSelected = selectedRoles.Contains(treeRole.Path);

            return treeRole;
        }
    }
}
