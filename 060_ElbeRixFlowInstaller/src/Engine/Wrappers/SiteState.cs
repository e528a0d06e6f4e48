/*
 * Names site lifecycle states, numbered 0 to 4, with Unknown last.
 */
namespace ElbeRix.Flow.Installer.Engine.Wrappers
{
    public enum SiteState
    {
        Starting = 0,
        Started = 1,
        Stopping = 2,
        Stopped = 3,
        Unknown = 4
    }
}
