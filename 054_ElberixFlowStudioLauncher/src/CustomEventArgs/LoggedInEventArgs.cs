/*
 * Event data holding a server, a login and an IAdminSession for handlers of a logged-in event.
 */
namespace Elberix.Flow.Studio.Launcher.CustomEventArgs
{
    using ElbeRix.Flow.Client.Admin;
    using System;

    public class LoggedInEventArgs : EventArgs
    {
        public string Server { get; set; }

        public string Login { get; set; }

        public IAdminSession AdminSession { get; set; }
    }
}
