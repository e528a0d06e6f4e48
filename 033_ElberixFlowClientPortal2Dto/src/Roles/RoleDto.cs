/*
 * Recursive role node with a path, a display name, a selection flag and child roles.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Roles;

public class RoleDto
{
    public string Path { get; set; }
    public string DisplayName { get; set; }
    public List<RoleDto> Children { get; set; }
    public bool IsSelected { get; set; }
}
