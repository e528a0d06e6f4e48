/*
 * Collects database, cache, vault, sector and archiving settings, either as defaults from the
 * parameterless constructor or read from an IConfigurationManager by the key constants declared
 * here. The reading constructor resolves engine names with FactoryEnums.EnumDataSource fallbacks,
 * checks that an external cache has an address, then builds the CacheSettings object from the
 * cache values. ForArchive, ForDatabase and ForCache are plain holders filled by that constructor.
 */
using ElbeRix.Framework.Configuration;
using Elberix.Framework.Caching.Providers;
using System;

namespace ElbeRix.Framework.DotNet.Storage
{
    public class StorageSettings
    {
        /// <summary>
        /// These are configuration key names, not values; each is looked up by the reading
        /// constructor.
        /// </summary>
        public const string BaseDataSource = "ServerBaseDataSource";
        public const string CacheType = "ServerCacheDataSource";
        public const string StoragePath = "storagePath";

        
        public const string ConnectionString = "ServerBaseDataSourceAddress";

        public const string CachePort = "CachePort";
        public const string CachePath = "CachePath";
        public const string CachePassword = "CachePassword";
        public const string CacheEnableSsl = "CacheEnableSsl";
        

        public const string VaultType = "VaultType";
        public const string VaultAccountName = "VaultAccountName";
        public const string VaultAccountKey = "VaultAccountKey";

        public const string SectorType = "SectorType";
        public const string SectorAccountName = "SectorAccountName";
        public const string SectorAccountKey = "SectorAccountKey";

        public const string ArchivingExecutionDaysKey = "Archiving_NumberOfDaysSinceLastExecutionAccess";
        public const string ArchivingFlowServerVersionsKey = "Archiving_NumberOfFlowServerObjectVersionKeptInMainBase";
        /// <summary>
        /// Mirrors ForDatabase.Path, which the reading constructor fills from the storagePath key.
        /// </summary>
        public string StorageDiskPath => ForDatabase.Path;

        public ForDatabase ForDatabase { get; set; } = new ForDatabase();
        public ForCache ForCache { get; set; } = new ForCache();
        public VaultSettings ForVault { get; set; } = new VaultSettings();
        public VaultSettings ForSector { get; set; } = new VaultSettings();
        public ForArchive ForArchive { get; set; } = new ForArchive();

        /// <summary>
        /// Leaves every section as freshly constructed; ForArchive still carries its 30-day and
        /// five-version defaults.
        /// </summary>
        public StorageSettings()
        { }

        public StorageSettings(IConfigurationManager configurationManager)
        {
            ForDatabase.ConnectionString = configurationManager.GetStringSetting(ConnectionString);
            ForDatabase.Path = configurationManager.GetStringSetting(StoragePath);
            // A value such as "sqlserver" selects SQLServer regardless of case, while a missing or
            // unknown name falls back to SQLite.
            ForDatabase.Type = FactoryEnums.EnumDataSource(configurationManager.GetStringSetting(BaseDataSource), FactoryEnums.DataBaseEngine.SQLite);

            // The cache engine falls back to InMemory, and 6379 is given as the second argument of
            // the port lookup.
            ForCache.Type = FactoryEnums.EnumDataSource(configurationManager.GetStringSetting(CacheType), FactoryEnums.CacheEngine.InMemory);
            ForCache.Port = configurationManager.GetIntSetting(CachePort, 6379);
            ForCache.Path = configurationManager.GetStringSetting(CachePath);
            ForCache.Password = configurationManager.GetStringSetting( CachePassword , "");
            ForCache.UseSsl = configurationManager.GetBoolSetting(CacheEnableSsl);

            // Any engine other than InMemory, which in CacheEngine is only Redis, needs a server
            // address; ServerCacheDataSource set to Redis with no CachePath stops construction
            // with an exception.
            if (ForCache.Type != FactoryEnums.CacheEngine.InMemory &&
                    string.IsNullOrWhiteSpace(ForCache.Path))
            {
                throw new Exception("External Cache specified, but not server address. Server address needs to be specified");
            }

            // UseOnlyDistributedCache is true only for Redis and the remaining values are copied
            // from ForCache, so this must run after ForCache is filled.
            ForCache.Settings = new CacheSettings { UseOnlyDistributedCache = ForCache.Type == FactoryEnums.CacheEngine.Redis,
                                                    ExternalServerUrl = ForCache.Path,
                                                    ExternalServerPort = ForCache.Port,
                                                    DistributedCachePassword = ForCache.Password,
                                                    DistributedCacheSsl = ForCache.UseSsl};
            ForVault.Type = FactoryEnums.EnumDataSource(configurationManager.GetStringSetting(VaultType), FileOrBlobEngine.FileBased);
            ForVault.AccountKey = configurationManager.GetStringSetting(VaultAccountKey);
            ForVault.AccountName = configurationManager.GetStringSetting(VaultAccountName);
            
            ForSector.Type = FactoryEnums.EnumDataSource(configurationManager.GetStringSetting(SectorType), FileOrBlobEngine.FileBased);
            // The vault's account key and name, read just above, are passed as the second argument
            // of the sector lookups, so the vault must be read first.
            ForSector.AccountKey = configurationManager.GetStringSetting(SectorAccountKey, ForVault.AccountKey);
            ForSector.AccountName = configurationManager.GetStringSetting(SectorAccountName, ForVault.AccountName);

            // The ForArchive defaults of 30 days and 5 versions are passed as the second argument
            // of these lookups.
            ForArchive.DaysSinceLastExecutionAccess = configurationManager.GetIntSetting(ArchivingExecutionDaysKey,ForArchive.DefaultExecutionDaysAccess);
            ForArchive.FlowServerObjectVersionsKept = configurationManager.GetIntSetting(ArchivingFlowServerVersionsKey, ForArchive.DefaultNrOfVersions);
        }
    }

    /// <summary>
    /// Holds archiving limits; the constructor seeds both with the defaults, so a parameterless
    /// StorageSettings carries them too.
    /// </summary>
    public class ForArchive
    {
        internal const int DefaultExecutionDaysAccess = 30;
        internal const int DefaultNrOfVersions = 5;

        public ForArchive()
        {
            DaysSinceLastExecutionAccess = DefaultExecutionDaysAccess;
            FlowServerObjectVersionsKept = DefaultNrOfVersions;
        }

        public int DaysSinceLastExecutionAccess { get; set; }

        public int FlowServerObjectVersionsKept { get; set; }
    }

    public class ForDatabase
    {
        public string ConnectionString { get; set; }
        public string Path { get; set; }
        public FactoryEnums.DataBaseEngine Type { get; set; }
    }

    public class ForCache
    {
        public FactoryEnums.CacheEngine Type { get; set; }

        public string Path { get; set; }

        public int Port { get; set; }

        public CacheSettings Settings { get; set; }

        public string Password { get; set; }

        public bool UseSsl { get; set; }
    }
}
