/*
 * Packing container for a whole flow session. It has one slot each for the shared session, its
 * sensitive part, the active theme, the external credentials, the open-id authentication infos and
 * the open-id configurations. Each slot is a PackedObject, and its property reads and writes the
 * backing field without checks.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Client.Packed
{
	public class PackedFlowSession : PackingContainer
	{
		private PackedObject<SharedSession> _session;
		private PackedObject<SharedSensitiveSession> _sensitiveSession;
		/// <summary>
		/// Backs the ActiveTheme property, although the field and property names differ.
		/// </summary>
		private PackedObject<SharedTheme> _theme;
		private PackedObject<List<SharedExternalCredential>> _externalCredentials;
        /// <summary>
        /// The open-id slots hold lists, whereas SharedSensitiveSession keeps a single
        /// authentication info and a single configuration.
        /// </summary>
        private PackedObject<List<SharedOpenIdAuthenticationInfo>> _openIdAuthenticationInfos;
        private PackedObject<List<SharedOpenIdConfiguration>> _openIdConfigurations;

		public PackedObject<SharedSession> Session
		{
			get { return _session; }
			set { _session = value; }
		}

		public PackedObject<SharedSensitiveSession> SensitiveSession
		{
			get { return _sensitiveSession; }
			set { _sensitiveSession = value; }
		}

		public PackedObject<SharedTheme> ActiveTheme
		{
			get { return _theme; }
			set { _theme = value; }
		}

		public PackedObject<List<SharedExternalCredential>> ExternalCredentials
		{
			get { return _externalCredentials; }
			set { _externalCredentials = value; }
		}

        public PackedObject<List<SharedOpenIdAuthenticationInfo>> OpenIdAuthenticationInfos
        {
            get { return _openIdAuthenticationInfos; }
            set { _openIdAuthenticationInfos = value; }
        }

        public PackedObject<List<SharedOpenIdConfiguration>> OpenIdConfigurations
        {
            get { return _openIdConfigurations; }
            set { _openIdConfigurations = value; }
        }
	}
}
