/*
 * Portal state for an application package: Alive, NotAccessible or NotAlive.
 */
namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public enum SharedApplicationPackagePortalState
    {
        Alive,
        NotAccessible,
        NotAlive
    }
}
