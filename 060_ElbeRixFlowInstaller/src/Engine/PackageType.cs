/*
 * Lists the package kinds, each pinned to an explicit number from 0 to 11.
 */
namespace ElbeRix.Flow.Installer.Engine
{
    public enum PackageType
    {
        Server = 0,
        Service = 1,
        WebClient = 2,
        Portal = 3,
        Authenticator = 4,
        Storage = 5,
        Portal2 = 6,
        Portal2Client = 7,
        Portal2NetCore = 8,
        Portal2Frontend = 9,
        Portal2Backend = 10,
        Portal2SessionService = 11
    }
}
