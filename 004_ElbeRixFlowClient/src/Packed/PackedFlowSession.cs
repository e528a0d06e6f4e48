/*
 * Groups a flow session's pieces into one packing container, each piece wrapped as its own packed
 * object. The session, its sensitive part, the theme, the credentials and the OpenID data can then
 * be packed together.
 */
namespace ElbeRix.Flow.Client.Packed
{
    using Framework.Serialization;
    using Communication.DC;
    using Communication.DC.Administration.Branding;
    using Communication.DC.Authentication;
    using Communication.DC.Administration;
    using Sessions;
    using System.Collections.Generic;

    public class PackedFlowSession : PackingContainer
    {
		public PackedObject<SharedSession> Session { get; set; }

		/// <summary>
		/// PackedSensitiveFlowSession also wraps this type, for packing it alone.
		/// </summary>
		public PackedObject<SharedSensitiveSession> SensitiveSession { get; set; }

		public PackedObject<SharedTheme> ActiveTheme { get; set; }

        public PackedObject<List<SharedExternalCredential>> ExternalCredentials { get; set; }

		public PackedObject<SharedOpenIdAuthenticationInfo> OpenIdAuthenticationInfo { get; set; }

        public PackedObject<SharedUltimateOpenIdConfiguration> OpenIdConfiguration { get; set; }
    }
}
