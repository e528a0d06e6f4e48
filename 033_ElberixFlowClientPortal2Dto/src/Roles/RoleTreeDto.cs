/*
 * Root of a role tree, with a name, a display name, an inherit-children flag and the top-level
 * roles.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Roles;

public class RoleTreeDto
{
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public bool InheritChildren { get; set; }
    public List<RoleDto> Roles { get; set; }
}
