/*
 * Builds role trees for one navigation item, taking the trees from the access service for a
 * sitting key. A role is marked selected when its path is stored against that item. GetFlowRoles
 * reads the stored paths once, then maps each tree with BuildTree. BuildTree walks the roles
 * recursively through BuildTreeRole, passing the same path list down.
 */
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.Roles;
using Elberix.Flow.Client.Portal2.Services.Access;

namespace Elberix.Flow.Client.Portal2.Services;

public class FlowRoleService : IFlowRoleService
{
    private readonly IPortalUnitOfWork portalUnitOfWork;
    private readonly IUsersAccessService portalAccessService;
    
    public FlowRoleService(IPortalUnitOfWork portalUnitOfWork,
                           IUsersAccessService portalAccessService)
    {
        this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        this.portalAccessService = portalAccessService ?? throw new ArgumentNullException(nameof(portalAccessService));
    }

    public async Task<IList<RoleTreeDto>> GetFlowRoles(Guid sittingKey, int navigationItemId)
    {
        // Only the stored RolePath strings are kept. Selection is later decided by an exact string
        // match against them.
        var tabsSelectedRoles = portalUnitOfWork.FlowRoleToNavigationItemRepository.Get()
            .Where(x => x.NavigationItemId == navigationItemId)
            .Select(x => x.RolePath).ToList();

        // Trees keep the order the access service returns them in, one DTO per tree.
        return (await portalAccessService.GetRoles(sittingKey))
            .Select(r => BuildTree(r, tabsSelectedRoles))
            .ToList();
    }

    /// <summary>
    /// Map a SharedRoleTree to RoleTreeDto
    /// </summary>
    /// <param name="baseTree"></param>
    /// <param name="selectedRoles"></param>
    /// <returns></returns>
    public RoleTreeDto BuildTree(Server.Communication.Administration.SharedRoleTree baseTree, List<string> selectedRoles)
    {
        // A null selection list is treated as nothing selected.
        selectedRoles ??= new List<string>();
    
        var result = new RoleTreeDto()
        {
            DisplayName = "",
            InheritChildren = false,
            Name = "",
            Roles = new List<RoleDto>()
        };

        // A null tree still yields a usable DTO, with empty names, InheritChildren false and an
        // empty, non-null role list.
        if (baseTree == null)
        {
            //-Return empty tree
            return result;
        }

        result.DisplayName = baseTree.DisplayName;
        result.InheritChildren = baseTree.InheritChildren;
        result.Name = baseTree.Name;
        // When the tree has no Roles collection, the empty list set above is kept.
        result.Roles = baseTree.Roles?.Select(br => BuildTreeRole(br, selectedRoles)).ToList() ?? result.Roles;

        return result;
    }

    /// <summary>
    /// Map a SharedRole to a RoleDto
    /// </summary>
    /// <param name="baseRole"></param>
    /// <param name="selectedRoles"></param>
    /// <returns></returns>
    public RoleDto BuildTreeRole(Server.Communication.Administration.SharedRole baseRole, List<string> selectedRoles)
    {
        var result = new RoleDto()
        {
            DisplayName = baseRole.DisplayName,
            Path = baseRole.Path,
            Children = baseRole.Children?.Select(x => BuildTreeRole(x, selectedRoles)).ToList() ?? new List<RoleDto>(),
        };
        
        // Each node is checked alone. If path A is selected, role A is marked but its child path B
        // is not, unless B is listed too.
        result.IsSelected = selectedRoles.Contains(result.Path);
        
        return result;
    }
}
