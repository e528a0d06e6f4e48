/*
 * Pairs a role's Id and RoleName with an IsSelected flag.
 */
using System.Web;

namespace ElbeRix.Portal.Web.Models
{
    public class FlowGroupRoleViewModel
    {
        public int Id { get; set; }
        public string RoleName { get; set; }
        public bool IsSelected { get; set; }
    }
}
