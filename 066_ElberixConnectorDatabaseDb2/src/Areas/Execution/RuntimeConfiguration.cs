/*
 * Holds the credentials and flow user id for a single run, which Session.Connect uses.
 */
namespace Elberix.Connector.Database.Db2.Areas.Execution;
public class RuntimeConfiguration
{
    public string User { get; set; }
    public string Password { get; set; }
    public string FlowUserId { get; set; }
}
