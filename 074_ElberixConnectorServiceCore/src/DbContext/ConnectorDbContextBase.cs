/*
 * Extends the Identity context with the tables every connector service shares, and serves as the
 * store for ASP.NET data protection keys. The constructor keeps the service information and the
 * data protection provider. EF Core builds the model only after construction, so both are set by
 * the time ConfigureConventions reads them to build the protector for encrypted columns. A
 * subclass that overrides OnModelCreating or ConfigureConventions must call the base, or the
 * composite keys and the encryption convention are lost.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.DataProtection.EntityFrameworkCore;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Service.Core.Areas.FeatureControl.DBModel;
using Elberix.Connector.Service.Core.Areas.Management.DBModel;
using Elberix.Connector.Service.Core.Areas.Monitor.DBModel;
using Elberix.Connector.Service.Core.Areas.Queue.DBModel;
using Elberix.Connector.Service.Core.Areas.Runtime.DBModel;

namespace Elberix.Connector.Service.Core.DbContext
{
    /// <summary>
    /// The tables every connector service keeps: Identity users, data protection keys, partners,
    /// partner-specific settings, queue settings and log, scaling settings, feature flags,
    /// workflows and cache refresh notes. A connector's own context adds its configuration table.
    /// </summary>
    public abstract partial class ConnectorDbContextBase : IdentityDbContext<IdentityUser>, IDataProtectionKeyContext
    {
        protected ConnectorDbContextBase(IConnectorServiceInformation connectorServiceInformation, IDataProtectionProvider provider, DbContextOptions options)
            : base(options)
        {
            ConnectorServiceInformation = connectorServiceInformation;
            DataProtectionProvider = provider;
        }

        protected IConnectorServiceInformation ConnectorServiceInformation { get; }

        protected IDataProtectionProvider DataProtectionProvider { get; }

        /// <summary>
        /// IDataProtectionKeyContext requires this set, which lets the data protection key ring be
        /// persisted in this same database.
        /// </summary>
        public DbSet<DataProtectionKey> DataProtectionKeys { get; set; }

        internal DbSet<Areas.Partner.DBModel.Partner> Partners { get; set; }

        public DbSet<PartnerSpecificSetting> PartnerSpecificSettings { get; set; }

        public DbSet<AllowedValue> PartnerSpecificSettingsAllowedValues { get; set; }

        public DbSet<QueueRuntimeSettings> QueueRuntimeSettings { get; set; }

        public DbSet<QueueMonitoringSettings> QueueMonitoringSettings { get; set; }

        public DbSet<QueueLengthChangedEvent> QueueEventLog { get; set; }

        public DbSet<ServiceScalingSettings> ServiceScalingSettings { get; set; }

        public DbSet<FeatureFlag> FeatureFlags { get; set; }

        public DbSet<Areas.Workflows.DBModel.Workflow> Workflows { get; set; }

        public DbSet<CacheRefresh> CacheRefreshes { get; set; }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // Must run first: it maps the Identity tables, and without it the Identity entities
            // have no keys and model building fails.
            base.OnModelCreating(builder);
            // Holds one row per configuration, element and partner, so the same element can hold a
            // different value for each partner.
            builder.Entity<PartnerSpecificSetting>().HasKey(s => new { s.ConfigurationId, s.ConfigurationElement, s.PartnerId });
            // Id alone is not unique. One Id may have several rows that differ only in TST, and
            // FeatureFlagPartnerSettings is keyed the same way.
            builder.Entity<FeatureFlag>().HasKey(f => new { f.Id, f.TST });
            builder.Entity<FeatureFlagPartnerSettings>().HasKey(f => new { f.Id, f.TST });
        }

        /// <summary>
        /// Properties marked [Encrypted] are stored protected, with the purposes the partners' passwords
        /// are protected with.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            base.ConfigureConventions(configurationBuilder);
            // The purpose chain binds the ciphertext to this service's Species and Id. Id is
            // written as 32 hex digits without dashes. A value protected under another species or
            // id will not unprotect here.
            var protector = DataProtectionProvider.CreateProtector("Connector", ConnectorServiceInformation.Species, ConnectorServiceInformation.Id.ToString("N"), "Password");
            configurationBuilder.Conventions.Add(_ => new EncryptedConvention(protector));
        }
    }
}
