/*
 * Collects fixed string names for sources, configuration items, devices, public properties,
 * translations, OpenID sources and zip entries, so every reader and writer of an export uses
 * identical spellings.
 */
namespace ElbeRix.Flow.Server.Export
{
    internal static class MigrationConst
    {
        internal const string DistributedVersionSource = "DISTRIBUTED_VERSION_SOURCE";
        internal const string MigrationSource = "MIGRATION_SOURCE";
        internal const string ShortNameCounterSource = "shortNameCounter";
        internal const string WorkflowScheduleConfiguration = "workflowScheduleConfiguration";
        internal const string Logo = "logo";
        internal const string Theme = "theme";
        internal const string Devices = "devices";
        internal const string Device = "device";
        internal const string PublicProperty = "public_property";
        internal const string PublicProperties = "public_properties";
        internal const string Translations = "translations";
        internal const string Translation = "translation";

        /// <summary>
        /// Names for the application package and the OpenID sources; a value is matched only when a
        /// caller uses exactly this spelling and casing.
        /// </summary>
        internal const string ApplicationPackageSource = "APPLICATION_PACKAGE_SOURCE_JSON";
        internal const string ApplicationPackageFolder = "flowServerApplicationFolder";
        internal const string OpenIdSources = "OpenIdSources";
        internal const string OpenIdSource = "OpenIdSource";
        internal const string FlowServerObject = "flowServerObject";

        /// <summary>
        /// The two zip entry names share a base name and differ only by extension, so lookups must
        /// compare the full name.
        /// </summary>
        internal const string ZipDBEntry = "source.data";
        internal const string ZipMonitoringEntry = "source.jdata";
    }
}
