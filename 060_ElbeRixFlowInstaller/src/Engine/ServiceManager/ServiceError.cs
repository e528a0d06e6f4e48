/*
 * Names service error severities, from Ignore (0) to Critical (3).
 */
namespace ElbeRix.Flow.Installer.Engine.ServiceManager
{
    public enum ServiceError
    {
        Ignore = 0,
        Normal = 1,
        Severe = 2,
        Critical = 3
    }
}
