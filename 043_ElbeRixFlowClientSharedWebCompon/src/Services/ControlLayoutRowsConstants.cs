/*
 * Provides one compile-time row count per load; code compiled against it keeps the old value until
 * rebuilt.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Services
{
    public static class ControlLayoutRowsConstants
    {
        public const int NumberOfRowsPerLoad = 10;
    }
}
