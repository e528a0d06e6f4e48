/*
 * Names service start modes, numbered 0 through 4.
 */
namespace ElbeRix.Flow.Installer.Engine.ServiceManager
{
    public enum ServiceBootFlag
    {
        Start = 0,
        SystemStart = 1,
        AutoStart = 2,
        DemandStart = 3,
        Disabled = 4
    }
}
