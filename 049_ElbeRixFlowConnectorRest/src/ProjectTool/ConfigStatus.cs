/*
 * Constant is 0 and Include takes 1 implicitly, so Constant is the default.
 */
namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    public enum ConfigStatus
    {
        Constant = 0,
        Include
    }
}
