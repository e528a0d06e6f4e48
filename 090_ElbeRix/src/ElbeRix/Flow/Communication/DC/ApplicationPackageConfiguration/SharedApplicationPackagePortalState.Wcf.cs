/*
 * Portal state of an application package: alive, not accessible or not alive.
 */
namespace Elberix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public enum SharedApplicationPackagePortalState
    {
        Alive,
        NotAccessible,
        NotAlive
    }
}
