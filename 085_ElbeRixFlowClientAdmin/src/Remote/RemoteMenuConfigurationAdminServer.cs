/*
 * Client proxy for IMenuConfigurationAdminServer<Guid> that reads, lists, saves and removes menu
 * configurations. Every method puts the sitting key into a string dictionary, plus the
 * configuration id for single-item calls. Saving hands the configuration object to PostSerialized,
 * and the other three methods pass the dictionary with a MenuConfig operation name to the
 * inherited Get helper.
 */
namespace ElbeRix.Flow.Client.Admin.Remote
{
    using ElbeRix.Flow.Client.Remote;
    using ElbeRix.Flow.Communication;
    using ElbeRix.Flow.Communication.DC.MenuConfiguration;
    using ElbeRix.Flow.Communication.Interfaces;
    using ElbeRix.Framework;
    using ElbeRix.Framework.Diagnostic;
    using ElbeRix.Framework.Serialization;
    using ElbeRix.Framework.Util;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    public class RemoteMenuConfigurationAdminServer : RemoteBase, IMenuConfigurationAdminServer<Guid>
    {
        /// <summary>
        /// As in the other remote servers, only the channel and serializer come from the caller,
        /// and the diagnostic configuration is a fresh NullDiagnosticConfiguration.
        /// </summary>
        public RemoteMenuConfigurationAdminServer(IRemoteChannel channel, ISerializer serializer)
            : base(channel, serializer, new NullDiagnosticConfiguration())
        {
        }

        public Task<FlowServerResponse<SharedFlowMenuConfiguration>> GetMenuConfiguration(Guid sitting, Guid menuConfigurationIdentifier)
        {
            // Both Guids are converted with ToShortGuid, and the id goes under MENU_CONFIG_ID, the
            // same key that RemoveMenuConfiguration uses.
            var parameters = new Dictionary<string, string>
                                 {
                                     { "SITTING_KEY", sitting.ToShortGuid() },
                                     { "MENU_CONFIG_ID", menuConfigurationIdentifier.ToShortGuid() }
                                 };
            return Get<SharedFlowMenuConfiguration>("MenuConfigGetMenuConfiguration", parameters);
        }

        public Task<FlowServerResponse<IEnumerable<SharedFlowMenuConfiguration>>> GetMenuConfigurations(Guid sitting)
        {
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() }
            };

            return Get<IEnumerable<SharedFlowMenuConfiguration>>("MenuConfigGetMenuConfigurations", parameters);
        }

        public Task<FlowServerResponse<bool?>> SaveMenuConfiguration(Guid sitting, SharedFlowMenuConfiguration sharedFlowMenuConfiguration)
        {
            // Only the sitting key is a parameter: the whole configuration object goes as the
            // body, so no MENU_CONFIG_ID entry is added.
            var parameters = new Dictionary<string, string>()
            {
                { "SITTING_KEY", sitting.ToShortGuid() }
            };

            return PostSerialized<bool?>("MenuConfigSaveMenuConfiguration", parameters, sharedFlowMenuConfiguration);
        }

        public Task<FlowServerResponse<bool?>> RemoveMenuConfiguration(Guid sitting, Guid menuConfigurationIdentifier)
        {
            var parameters = new Dictionary<string, string>
                                 {
                                    { "SITTING_KEY", sitting.ToShortGuid() },
                                    { "MENU_CONFIG_ID", menuConfigurationIdentifier.ToShortGuid() }
                                 };
            return Get<bool?>("MenuConfigRemoveMenuConfiguration", parameters);
        }
    }
}
