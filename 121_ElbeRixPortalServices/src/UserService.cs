using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Services.Roles;

namespace ElbeRix.Portal.Services
{
    public class UserService : IUserService
    {
        private readonly PortalUnitOfWork _portalUnitOfWork;
        private readonly FlowUnitOfWork _flowUnitOfWork;

        public UserService(PortalUnitOfWork portalUnitOfWork, FlowUnitOfWork flowUnitOfWork)
        {
            if (portalUnitOfWork == null)
                throw new ArgumentNullException(nameof(portalUnitOfWork));
            if (flowUnitOfWork == null)
                throw new ArgumentNullException(nameof(flowUnitOfWork));
            _portalUnitOfWork = portalUnitOfWork;
            _flowUnitOfWork = flowUnitOfWork;
        }

        /// <summary>
        /// Gets the user's portal-local roles
        /// </summary>
        /// <param name="user"></param>
        /// <param name="environment"></param>
        /// <returns></returns>
        public IEnumerable<int> GetPortalUserRoles(string user, string environment)
        {
            // Materialized so that the Contains check below does not run the role walk again for
            // every row.
            var ids = GetFlowRoleIds(user, environment).ToList();
            // Portal roles are the roles of every group linked to one of the user's workflow role
            // ids; each role appears once.
            return _portalUnitOfWork.FlowGroupRoleRepository.Get().Where(x => ids.Contains(x.FlowGroupId)).Select(x => x.RoleId).Distinct().ToList();
        }
        
        /// <summary>
        /// Gets all flow roles
        /// </summary>
        /// <param name="user"></param>
        /// <param name="environment"></param>
        /// <returns></returns>
        public IEnumerable<RoleViewModel> GetFlowRoles(string user, string environment)
        {
            // Returns every workflow role, whatever the user and environment, so the same list
            // serves as the id-to-name lookup.
            return _flowUnitOfWork.RoleRepository.Get().Select(x => new RoleViewModel(x.Id, x.RootRoleId, x.Name)).ToList();
        }

        /// <summary>
        /// Get user's flow role ids, including access roles (for filters by flow role for example)
        /// </summary>
        /// <param name="user"></param>
        /// <param name="environment"></param>
        /// <returns></returns>
        public IEnumerable<Guid> GetFlowRoleIds(string user, string environment)
        {
            // The result already has no duplicates, so this Distinct changes nothing.
            return GetUsersFlowRolesIds(user, environment).Distinct();
        }

        /// <summary>
        /// Get user's flow role ids
        /// </summary>
        /// <param name="user">If environment is null, it is user's email</param>
        /// <param name="environment"></param>
        /// <returns></returns>
        public IEnumerable<Guid> GetUsersFlowRolesIds(string user, string environment)
        {
            return GetFlowUserRoles(user, environment).Select(x => x.Id).Distinct();
        }

        /// <param name="user">If environment is null, it is user's email</param>
        /// <param name="environment"></param>
        /// <returns>user's flow roles</returns>
        public IEnumerable<DTO.Access.FlowRoleDto> GetFlowUserRoles(string user, string environment)
        {
            // First throws when no user has that user name; the environment plays no part in
            // finding the user.
            var userId = _flowUnitOfWork.UserRepository.Get().First(usr => usr.UserName == user).Id;
            // Only roles assigned to the user in the named environment are kept.
            var roles = _flowUnitOfWork.RoleRepository.Get().Where(
                role => role.UserRoles.Any(usr => usr.UserId == userId && usr.EnvironMent.Name == environment));

            var rolesAccessRoles = new List<DAL.Entities.Flow.Role>();
            // Each assigned role is added first, followed by the roles it gives access to.
            // Duplicates across roles are removed below.
            foreach (var role in roles)
            {
                rolesAccessRoles.Add(role);
                rolesAccessRoles.AddRange(GetRoleAccessRoles(role));
            }

            // Distinct here works on the role entities as they are compared, not on their mapped
            // DTOs.
            return rolesAccessRoles.Distinct().Select(Mapper.Map<DTO.Access.FlowRoleDto>).ToList();
        }

        /// <summary>
        /// Gets one role's access roles, bottom up or top down
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        private static IEnumerable<DAL.Entities.Flow.Role> GetRoleAccessRoles(DAL.Entities.Flow.Role role)
        {
            var rolesAccessRoles = new List<DAL.Entities.Flow.Role>();

            // The root role decides the direction: bottom-up gives access to all descendants,
            // top-down gives access to all ancestors.
            if (role.RootRole.BottomUp)
            {
                foreach (var temp in role.Roles1)
                {
                    // Descendants are added before their parent, so after the reverse each parent
                    // comes before its descendants.
                    GetChildRows(rolesAccessRoles, temp);
                    rolesAccessRoles.Add(temp);
                }
            }
            else if (role.ParentRole != null)
            {
                // The chain is collected from the root down to the direct parent, then reversed to
                // run from the nearest parent up to the root.
                rolesAccessRoles.Add(GetParentRoles(rolesAccessRoles, role.ParentRole));
            }
            rolesAccessRoles.Reverse();

            return rolesAccessRoles;
        }

        /// <summary>
        /// Gets all parent roles for a given role (used in top-down)
        /// </summary>
        /// <param name="rolesAccessRoles"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        private static DAL.Entities.Flow.Role GetParentRoles(ICollection<DAL.Entities.Flow.Role> rolesAccessRoles, DAL.Entities.Flow.Role parent)
        {
            // Recurses to the root first, so more distant ancestors are added before nearer ones;
            // the given parent is returned for the caller to add.
            if (parent != null)
            {
                if (parent.ParentRole != null)
                {
                    rolesAccessRoles.Add(GetParentRoles(rolesAccessRoles, parent.ParentRole));
                }
                return parent;
            }
            return null;
        }

        /// <summary>
        /// Gets all child roles for a given role (used in bottom-up)
        /// </summary>
        /// <param name="rolesAccessRoles"></param>
        /// <param name="childRole"></param>
        /// <returns></returns>
        private static DAL.Entities.Flow.Role GetChildRows(ICollection<DAL.Entities.Flow.Role> rolesAccessRoles, DAL.Entities.Flow.Role childRole)
        {
            // Depth-first walk; each child is added after its own descendants. A cycle among roles
            // would never end.
            foreach (var roleUpdate in childRole.Roles1)
            {
                rolesAccessRoles.Add(GetChildRows(rolesAccessRoles, roleUpdate));
            }
            return childRole;
        }
    }
}
