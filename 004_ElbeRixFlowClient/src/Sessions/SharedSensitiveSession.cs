/*
 * Holds the sensitive half of a client session: session and sitting keys, login, basic
 * credentials, external credentials, and open-id and connector authentication data. Pack puts the
 * object into a PackedSensitiveFlowSession, and the packed constructor reads it back from that
 * container's SensitiveSession slot.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Client.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Sessions
{
	public class SharedSensitiveSession : ICanBePacked, ITypeConvertable
	{
		/// <summary>
		/// The parameterless constructor leaves every member at its default, so strings and lists
		/// start as null, unlike with the packed constructor.
		/// </summary>
		public SharedSensitiveSession() { }
		public Guid SessionKey { get; set; }

		public Guid SittingKey { get; set; }

		public string Login { get; set; }

		public string BasicUser { get; set; }

		public string BasicPass { get; set; }

		public List<SharedExternalCredential> ExternalCredentials { get; set; }

        public SharedOpenIdAuthenticationInfo OpenIdAuthenticationInfoOrNull { get; set; }

        public SharedUltimateOpenIdConfiguration OpenIdConfigurationOrNull { get; set; }

        public List<SharedConnectorAuthenticationInfo> ConnectorAuthenticationInfos { get; set; }

        /// <summary>
        /// The packing context is not used. The instance itself goes into the container slot
        /// through an implicit conversion to PackedObject.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedSensitiveFlowSession {SensitiveSession = this};
		}

		/// <summary>
		/// A missing packed slot gives Guid.Empty keys, empty strings and empty lists, so callers
		/// never see null members; the open-id values stay null when absent.
		/// </summary>
		public SharedSensitiveSession(PackedSensitiveFlowSession packed, PackingContext packingContext)
		{
			// Every line repeats the null check on the slot, so each member falls back on its own.
			// When the slot is present, its values are read from Thing.
			SessionKey = packed.SensitiveSession != null ? packed.SensitiveSession.Thing.SessionKey : Guid.Empty;
			SittingKey = packed.SensitiveSession != null ? packed.SensitiveSession.Thing.SittingKey : Guid.Empty;
			Login = (packed.SensitiveSession != null ? packed.SensitiveSession.Thing.Login : null) ?? string.Empty;
			BasicUser = (packed.SensitiveSession != null ? packed.SensitiveSession.Thing.BasicUser : null) ?? string.Empty;
			BasicPass = (packed.SensitiveSession != null ? packed.SensitiveSession.Thing.BasicPass : null) ?? string.Empty;
			ExternalCredentials = (packed.SensitiveSession != null ? packed.SensitiveSession.Thing.ExternalCredentials : null) ?? new List<SharedExternalCredential>();
            // Unlike the strings and lists, these two members get no ?? fallback, so they can be
            // null even when the slot is present.
            OpenIdAuthenticationInfoOrNull = packed.SensitiveSession != null ? packed.SensitiveSession.Thing.OpenIdAuthenticationInfoOrNull : null;
            OpenIdConfigurationOrNull = packed.SensitiveSession != null ? packed.SensitiveSession.Thing.OpenIdConfigurationOrNull : null;
            ConnectorAuthenticationInfos = (packed.SensitiveSession != null ? packed.SensitiveSession.Thing.ConnectorAuthenticationInfos : null) ?? new List<SharedConnectorAuthenticationInfo>();
		}
	}
}
