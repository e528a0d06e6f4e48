using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Requests
{
    /// <summary>
    /// Request model for Role
    /// </summary>
    [Route("/flowGroupDocMan/{RolePath}", "GET")]
    public class RoleRequest
    {
        /// <summary>
        /// Role Path that needs to be fetched from database.
        /// </summary>
        public string RolePath { get; set; }
    }
}
