/*
 * Client proxy for IEnvironmentConfigurationServer<Guid>, covering languages, license data and
 * home information. Each method builds a string dictionary holding the sitting key, plus a
 * language code where needed. It forwards that dictionary, with a fixed operation name, to the
 * inherited Get or PostSerialized helper and returns that task as is. Lookups and the language
 * removal use Get, while saving a language and updating the license file pass their payload to
 * PostSerialized. The class has no access modifier, so it is internal to its assembly.
 */
namespace ElbeRix.Flow.Client.Admin.Remote
{
    using ElbeRix.Flow.Client.Remote;
    using ElbeRix.Flow.Communication;
    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Flow.Communication.DC.Administration;
    using ElbeRix.Flow.Communication.DC.Environment;
    using ElbeRix.Flow.Communication.Interfaces;
    using ElbeRix.Flow.Strings;
    using ElbeRix.Framework;
    using ElbeRix.Framework.Diagnostic;
    using ElbeRix.Framework.Serialization;
    using ElbeRix.Framework.Util;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    class RemoteEnvironmentConfigurationServer : RemoteBase, IEnvironmentConfigurationServer<Guid>
    {
        public RemoteEnvironmentConfigurationServer(IRemoteChannel channel, ISerializer serializer)
            : base(channel, serializer, new NullDiagnosticConfiguration())
        {
        }

        /// <summary>
        /// The parameter is named session here, but it is still sent under the SITTING_KEY entry,
        /// converted with ToShortGuid.
        /// </summary>
        public Task<FlowServerResponse<List<SharedLanguage>>> GetLanguages(Guid session)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", session.ToShortGuid() }
            };

            return Get<List<SharedLanguage>>("BasicAdminGetLanguages", parameters);
        }

        public Task<FlowServerResponse<bool?>> RemoveLanguage(Guid session, string code)
        {
            // The language code is a plain string and is stored as given, without conversion. For
            // example, RemoveLanguage(s, "de") yields SITTING_KEY as a short Guid and
            // LANGUAGE_CODE = "de".
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", session.ToShortGuid() },
                { "LANGUAGE_CODE", code }
            };

            return Get<bool?>("BasicAdminRemoveLanguage", parameters);
        }

        public Task<FlowServerResponse<bool?>> SaveLanguage(Guid session, SharedLanguage language)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", session.ToShortGuid() }
            };

            return PostSerialized<bool?>("BasicAdminSaveLanguage", parameters, language);
        }

        public Task<FlowServerResponse<SharedCustomerExtendedInfo>> GetCustomerExtendedInfo(Guid sitting)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() }
            };

            // The operation name EnvInfoGetServerLicenseInfo does not follow the method name, so
            // the string must be kept as written if the method is renamed.
            return Get<SharedCustomerExtendedInfo>("EnvInfoGetServerLicenseInfo", parameters);
        }

        public Task<FlowServerResponse<List<SharedLicenseViolation>>> CheckLicence(Guid sitting)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() }
            };
            return Get<List<SharedLicenseViolation>>("EnvironmentCheckLicense", parameters);
        }

        public Task<FlowServerResponse<SharedLicenseInfo>> GetLicenceInfo(Guid sitting)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() }
            };

            return Get<SharedLicenseInfo>("EnvironmentGetLicenceInfo", parameters);
        }

        public Task<FlowServerResponse<SharedLicenseFilesReadResult>> GetLicenceFiles(Guid sitting)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() }
            };
            return Get<SharedLicenseFilesReadResult>("EnvironmentGetLicenceFiles", parameters);
        }

        public Task<FlowServerResponse<bool?>> UpdateLicenceFile(Guid sitting, string licenseFileSignedData)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() }
            };
            // The signed license data is not a dictionary entry: it is passed as the body object
            // to PostSerialized, leaving only the sitting key among the parameters.
            return PostSerialized<bool?>("EnvironmentUpdateLicenceFile", parameters, licenseFileSignedData);
        }

        public Task<FlowServerResponse<SharedFlowHomeInfo>> GetFlowHomeInfo(Guid sitting)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() }
            };
            return Get<SharedFlowHomeInfo>("EnvironmentGetFlowHomeInfo", parameters);
        }
    }
}
