/*
 * Client-side implementation of IBrandingServer<Guid> for themes and logos. Each method that sends
 * a request packs the sitting Guid, and sometimes a theme identifier, into a string dictionary. It
 * hands that dictionary, with a fixed operation name, to the Get or PostSerialized helper
 * inherited from RemoteBase and returns the helper's task unchanged. Reads, and deletions or
 * activations that go by parameter, use Get, while objects to store go as the third argument of
 * PostSerialized. No state is kept beyond what the constructor passes to the base class.
 */
namespace ElbeRix.Flow.Client.Admin.Remote
{
    using ElbeRix.Flow.Client.Remote;
    using ElbeRix.Flow.Communication;
    using ElbeRix.Flow.Communication.DC.Administration.Branding;
    using ElbeRix.Flow.Communication.Interfaces;
    using ElbeRix.Framework;
    using ElbeRix.Framework.Diagnostic;
    using ElbeRix.Framework.Serialization;
    using ElbeRix.Framework.Util;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    public class RemoteBrandingServer : RemoteBase, IBrandingServer<Guid>
    {
        /// <summary>
        /// The caller supplies the channel and the serializer, and a new
        /// NullDiagnosticConfiguration is created here for each instance instead of being taken as
        /// an argument.
        /// </summary>
        public RemoteBrandingServer(IRemoteChannel channel, ISerializer serializer)
            : base(channel, serializer, new NullDiagnosticConfiguration())
        {
        }

        public Task<FlowServerResponse<List<SharedTheme>>> GetThemes(Guid sitting)
        {
            // Guids are converted with ToShortGuid before going into the dictionary because its
            // values are strings. Every call in these classes includes the SITTING_KEY entry.
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() }
            };
            return Get<List<SharedTheme>>("BrandingGetThemes", parameters);
        }

        public Task<FlowServerResponse<bool?>> SaveTheme(Guid sitting, SharedTheme sharedTheme)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() }
            };

            return PostSerialized<bool?>("BrandingSaveTheme", parameters, sharedTheme);
        }

        public Task<FlowServerResponse<bool?>> DeleteTheme(Guid sitting, Guid identifier)
        {
            // The theme to delete travels as the THEME_IDENTITY parameter next to the sitting key.
            // ActivateTheme sends the same two entries under a different operation name.
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() },
                { "THEME_IDENTITY", identifier.ToShortGuid() }
            };

            return Get<bool?>("BrandingDeleteTheme", parameters);
        }

        public Task<FlowServerResponse<bool?>> ActivateTheme(Guid sitting, Guid identifier)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() },
                { "THEME_IDENTITY", identifier.ToShortGuid() }
            };

            return Get<bool?>("BrandingActivateTheme", parameters);
        }

        public Task<FlowServerResponse<SharedTheme>> GetActiveTheme(Guid sitting)
        {
            throw new NotImplementedException("Use RemoteBrandingPortableServer");
        }

        public Task<FlowServerResponse<bool?>> SaveLogo(Guid sitting, SharedLogo sharedLogo)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() }
            };

            return PostSerialized<bool?>("BrandingSaveLogo", parameters, sharedLogo);
        }

        public Task<FlowServerResponse<SharedLogo>> GetLogo(Guid sitting)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() }
            };

            return Get<SharedLogo>("BrandingGetLogo", parameters);
        }

        public Task<FlowServerResponse<bool?>> GetLogoContent(Action<Stream> streamIoOperation)
        {
            throw new NotImplementedException("Use RemoteBrandingPortableServer");
        }

        public Task<FlowServerResponse<bool?>> DeleteLogo(Guid sitting, Guid identifier)
        {
            // Unlike DeleteTheme, the logo identifier is not added here: only the sitting key is a
            // parameter, and the identifier Guid is handed to PostSerialized as the body object.
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() }
            };
            return PostSerialized<bool?>("BrandingDeleteLogo", parameters, identifier);
        }
    }
}
