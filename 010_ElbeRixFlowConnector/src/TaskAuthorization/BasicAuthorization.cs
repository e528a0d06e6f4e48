/*
 * Task authorization holding a user name and password.
 */
namespace ElbeRix.Flow.Connector.TaskAuthorization
{
    public class BasicAuthorization:ITaskAuthorization
    {
        public string Username { get; set; }
        public string Password { get; set; }

    }
}
