/*
 * Holds the login form's state as plain properties. The presenter keeps one instance and hands it
 * to the view. Servers starts as an empty list, so it is never null before loading.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Studio.Common.Model
{
    /// <summary>
    /// What the login form binds to.
    /// </summary>
    public class LoginModel
    {
        public List<ServerModel> Servers { get; set; } = new List<ServerModel>();

        public string PinOrUrl { get; set; }

        public string ServerUrl { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public bool RememberCredentials { get; set; }

        public bool UseExternalAuthentication { get; set; }
    }
}
