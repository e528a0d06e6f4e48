/*
 * Carries a role's id and name with a flag for its selection state.
 */
namespace ElbeRix.Portal.DTO.Access
{
    public class FlowGroupRoleDto
    {
        public int Id { get; set; }
        public string RoleName { get; set; }
        public bool IsSelected { get; set; } 
    }
}
