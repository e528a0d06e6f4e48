/*
 * Holds the credentials and flags for one directory synchronisation source that signs in with a
 * tenant, an application id, an application secret and a client id. The schedule values come from
 * ServerSyncSourceBase. Both constructors give the schedule part to the base class, either as
 * plain values or parsed from an XML element, and then call Set for the credential part. ToServer
 * and ToShared convert to and from SharedAdAzureConfig, where the two ids travel as strings, and
 * ToServer rejects strings that do not parse as GUIDs. Equals and GetHashCode use the same five
 * credential properties, so the schedule values never affect equality.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DC
{
    /// <summary>
    /// STEWARD-FUNCTIONALITY
    /// </summary>
    public class ServerAdAzureConfig : ServerSyncSourceBase
    {
        #region Constructors

        /// <summary>
        /// Convenience ctor
        /// </summary>
        /// <param name="tenant">Tenant</param>
        /// <param name="applicationId">Application ID</param>
        /// <param name="applicationSecret">Application Secret</param>
        /// <param name="ClientId">OAuth2 Client Id</param>
        /// <param name="scheduleSync">true, if scheduled syncronisation is enabled, false otherwise</param>
        /// <param name="syncHour">hour in 24 hour representation</param>
        /// <param name="syncMinute">minute</param>
        /// <param name="lastSynchronization">ISO 8601 date string</param>
        public ServerAdAzureConfig(
            string tenant,
            System.Guid applicationId,
            string applicationSecret,
            System.Guid ClientId,
            bool scheduleSync,
            int syncHour,
            int syncMinute,
            string lastSynchronization,
            bool includeDomain)
            : base(scheduleSync, syncHour, syncMinute, lastSynchronization)
        {
            // Credentials are assigned after the base constructor has stored the schedule values.
            // Set is shared with the XML constructor, so both paths fill the same five properties.
            this.Set(tenant, applicationId, applicationSecret, ClientId, includeDomain);
        }

        /// <param name="tenant">Tenant</param>
        /// <param name="applicationId">Application ID</param>
        /// <param name="applicationSecret">Application Secret</param>
        /// <param name="ClientId">OAuth2 Client Id</param>
        /// <param name="element">XML element containing the source data</param>
        public ServerAdAzureConfig(
            string tenant,
            System.Guid applicationId,
            string applicationSecret,
            System.Guid ClientId,
            XElement element,
            bool includeDomain) :
            base(element)
        {
            // Only the schedule values come from the element. The credentials are never read from
            // XML here and must be supplied by the caller.
            this.Set(tenant, applicationId, applicationSecret, ClientId, includeDomain);
        }

        private void Set(
            string tenant,
            System.Guid applicationId,
            string applicationSecret,
            System.Guid ClientId,
            bool includeDomain)
        {
            Tenant = tenant;
            ApplicationId = applicationId;
            ApplicationSecret = applicationSecret;
            this.ClientId = ClientId;
            this.IncludeDomain = includeDomain;
        }

        #endregion Constructors	


        #region Public Properties

        public string Tenant { get; set; }

        public Guid ApplicationId { get; set; }

        public Guid ClientId { get; set; }

        public string ApplicationSecret { get; set; }

        public bool IncludeDomain { get; set; }

        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Both id strings are parsed before the object is built, so an invalid id throws
        /// ArgumentException and no half-filled instance is returned. Tenant and ApplicationSecret
        /// are taken over unchecked, so empty values pass here and only show up through AllSet.
        /// </summary>
        public static ServerAdAzureConfig ToServer(SharedAdAzureConfig config)
        {
            Guid appId;
            if (!Guid.TryParse(config.ApplicationId, out appId))
            {
                throw new ArgumentException("Application Id is not a correctly formatted GUID");
            }

            Guid clientId;
            if (!Guid.TryParse(config.ClientId, out clientId))
            {
                throw new ArgumentException("Client Id is not a correctly formatted GUID");
            }

            return new ServerAdAzureConfig(config.Tenant, appId, config.ApplicationSecret, clientId, config.ScheduleSync, config.SyncHour, config.SyncMinute, config.LastSynchronization, config.IncludeDomain);
        }

        public SharedAdAzureConfig ToShared()
        {
            // The ids are written with Guid.ToString(), the hyphenated 36-character form that
            // Guid.TryParse in ToServer reads back, so ToServer applied to the result of ToShared
            // gives an object that Equals the original.
            return new SharedAdAzureConfig(ScheduleSync, SyncHour, SyncMinute, LastSynchronization)
            {
                Tenant = this.Tenant,
                ApplicationId = this.ApplicationId.ToString(),
                ApplicationSecret = this.ApplicationSecret,
                ClientId = this.ClientId.ToString(),
                IncludeDomain = this.IncludeDomain
            };
        }

        /// <summary>
        /// Tenant and ApplicationSecret are compared as strings, and the ids and flag by value. Any
        /// other type, including null, falls through to the base comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ServerAdAzureConfig)
            {
                if (obj == null) return false;

                ServerAdAzureConfig other = (ServerAdAzureConfig)obj;
                return other.ApplicationId == this.ApplicationId && other.ApplicationSecret == this.ApplicationSecret && other.Tenant == this.Tenant && other.ClientId == this.ClientId && other.IncludeDomain == this.IncludeDomain;
            }

            else return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if Tenant, Application Id and Application Secret are set, false otherwise 
        /// </summary>
        /// <returns></returns>
        public bool AllSet()
        {
            // ClientId and IncludeDomain are not checked, so a config with an empty ClientId still
            // counts as complete.
            if (this.ApplicationId != Guid.Empty && !string.IsNullOrEmpty(this.ApplicationSecret) && !string.IsNullOrEmpty(this.Tenant))
                return true;
            else
                return false;
        }

        public override int GetHashCode()
        {
            // Combines the same five properties that Equals compares, so equal objects hash
            // equally. A null Tenant or ApplicationSecret contributes 0 through
            // EqualityComparer.Default. The multiplications can overflow and wrap, which raises no
            // error in C#'s default unchecked context.
            var hashCode = 498585788;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Tenant);
            hashCode = hashCode * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(ApplicationId);
            hashCode = hashCode * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(ClientId);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ApplicationSecret);
            hashCode = hashCode * -1521134295 + IncludeDomain.GetHashCode();
            return hashCode;
        }

        #endregion Methods

    }
}
