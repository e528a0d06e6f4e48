/*
 * Exposes a single compile-time constant that holds the portal version string.
 */
namespace ElbeRix.Portal.MigrationEngine.Enums
{
    public static class PortalVersion
    {
        public const string CurrentVersion = "5.11.5.0";
    }
}
