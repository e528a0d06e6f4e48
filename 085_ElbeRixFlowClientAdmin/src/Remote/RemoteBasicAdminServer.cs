/*
 * Gives callers a client for the basic administration server: each method turns its arguments into
 * a string-keyed parameter map and passes it, with a fixed operation name, to a request helper
 * inherited from RemoteBase. Every call carries the sitting key under SITTING_KEY, encoded with
 * ToShortGuid, and adds user names, roles, ids or enum text as further entries. Calls that need
 * only parameters go through Get, calls that send an object pass it as a body to PostSerialized,
 * and the connector relay message writes raw text through Post. The class declares no fields of
 * its own, and every method but the relay call returns the helper's task without awaiting it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Admin.Remote
{
    /// <summary>
    /// Maps each IBasicAdminServer&lt;Guid&gt; member onto one named remote operation, and every
    /// method here takes the sitting key as a Guid. To add a member, follow the same steps: build
    /// the map with SITTING_KEY, choose Get or PostSerialized, and give the type argument the
    /// result type the interface declares.
    /// </summary>
    internal class RemoteBasicAdminServer : RemoteBase, IBasicAdminServer<Guid>
    {
        /// <summary>
        /// Takes only the channel and the serializer from the caller. The diagnostic configuration
        /// given to the base is always a new NullDiagnosticConfiguration, so this constructor
        /// offers no way to pass a different one.
        /// </summary>
        public RemoteBasicAdminServer(IRemoteChannel channel, ISerializer serializer)
            : base(
            channel,
            serializer,
            new NullDiagnosticConfiguration())
        {
        }

        /// <summary>
        /// Sends only the sitting key, with no filter entry, to BasicAdminGetUserProfiles.
        /// GetUserProfileOrNullWithId uses the same operation name and adds REQUEST_USER_ID.
        /// </summary>
        public Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUserProfiles(Guid sittingKey)
        {
            // A collection initializer calls Add for each entry, so a repeated key would throw
            // ArgumentException while the map is built. Each map in this class uses distinct keys.
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };

            // Get receives the operation name and the map, and its type argument sets the result
            // type. This method is not async, so an exception Get throws before it returns its
            // task reaches the caller at call time rather than through the task.
            return Get<IEnumerable<SharedUserProfile>>("BasicAdminGetUserProfiles", parameters);
        }

        /// <summary>
        /// Targets the same operation name as GetUserProfiles and returns the same sequence type.
        /// The extra REQUEST_USER_ID entry is the only thing that tells the two requests apart. A
        /// null id is stored as a null value, which Dictionary accepts.
        /// </summary>
        public Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUserProfileOrNullWithId(Guid sittingKey, string id)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                   ,{ "REQUEST_USER_ID", id }
                };

            return Get<IEnumerable<SharedUserProfile>>("BasicAdminGetUserProfiles", parameters);
        }

        /// <summary>
        /// Same request shape as GetUserProfiles, but Get is asked for SharedUserProfileWithRoles
        /// items from a different operation.
        /// </summary>
        public Task<FlowServerResponse<IEnumerable<SharedUserProfileWithRoles>>> GetUserProfilesWithRoles(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };

            return Get<IEnumerable<SharedUserProfileWithRoles>>("BasicAdminGetUserProfilesWithRoles", parameters);
        }

        public Task<FlowServerResponse<IEnumerable<SharedFlowServerObjectScheduleConfiguration>>> GetScheduleConfigurations(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };

            return Get<IEnumerable<SharedFlowServerObjectScheduleConfiguration>>("BasicAdminGetScheduleConfigurations", parameters);
        }

        /// <summary>
        /// The profile goes in the body through PostSerialized, not in the parameter map. The bool?
        /// result has three states: true, false, or no value.
        /// </summary>
        public Task<FlowServerResponse<bool?>> SaveUserProfile(Guid sittingKey, SharedUserProfile profile)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };

            return PostSerialized<bool?>("BasicAdminSaveUserProfile", parameters, profile);
        }

        /// <summary>
        /// The argument is named session, but it is encoded and sent exactly like sittingKey in the
        /// other methods.
        /// </summary>
        public Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetRoleTrees(Guid session)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", session.ToShortGuid() }
                };

            return Get<IEnumerable<SharedRoleTree>>("BasicAdminGetRoleTrees", parameters);
        }

        public Task<FlowServerResponse<bool?>> SaveRoleTree(Guid sittingKey, SharedRoleTree tree)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };

            return PostSerialized<bool?>("BasicAdminSaveRoleTree", parameters, tree);
        }

        /// <summary>
        /// Asks Get for a List rather than an IEnumerable. The type argument alone sets the shape
        /// of the result, so changing it changes what the interface member returns.
        /// </summary>
        public Task<FlowServerResponse<List<SharedConnectorConfiguration>>> GetConnectorConfigurations(Guid session)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", session.ToShortGuid() }
                };

            return Get<List<SharedConnectorConfiguration>>("BasicAdminGetConnectorConfigurations", parameters);
        }

        /// <summary>
        /// The result is a string-keyed dictionary. The keys come from the decoded reply, not from
        /// anything this method sends.
        /// </summary>
        public Task<FlowServerResponse<Dictionary<string, SharedProfileConnectorsUserSettings>>> GetProfileConnectorsUserSettings(Guid session)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", session.ToShortGuid() }
                };

            return Get<Dictionary<string, SharedProfileConnectorsUserSettings>>("BasicAdminGetProfileConnectorsUserSettings", parameters);
        }

        /// <summary>
        /// Unlike the other save calls, the result type is SharedConnectorValidationResults rather
        /// than bool?, so the reply can carry more than success or failure.
        /// </summary>
        public Task<FlowServerResponse<SharedConnectorValidationResults>> SaveConnectorConfiguration(Guid sittingKey, SharedConnectorConfiguration connectorConfiguration)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };

            return PostSerialized<SharedConnectorValidationResults>("BasicAdminSaveConnectorConfiguration", parameters, connectorConfiguration);
        }

        /// <summary>
        /// Deletion posts the whole configuration object as the body, not just an identifier.
        /// </summary>
        public Task<FlowServerResponse<bool?>> DeleteConnectorConfiguration(Guid sittingKey,
                                                                            SharedConnectorConfiguration
                                                                                sharedConnectorConfiguration)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized<bool?>("BasicAdminDeleteConnectorConfiguration", parameters,
                                         sharedConnectorConfiguration);
        }

        /// <summary>
        /// Uses the non-generic PostSerialized, which returns FlowServerVoidResponse. The caller
        /// gets a response wrapper but no result value.
        /// </summary>
        public Task<FlowServerVoidResponse> UnregisterConnectorService(Guid sittingKey,
            SharedConnectorConfiguration
                sharedConnectorConfiguration)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized("BasicAdminUnregisterConnectorService", parameters,
                sharedConnectorConfiguration);
        }

        /// <summary>
        /// Like the connector and role-tree deletes, this names its target by posting the whole
        /// object rather than by a key in the map.
        /// </summary>
        public Task<FlowServerResponse<bool?>> DeleteUserProfile(Guid sittingKey, SharedUserProfile sharedUserProfile)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized<bool?>("BasicAdminDeleteUserProfile", parameters, sharedUserProfile);
        }

        public Task<FlowServerResponse<bool?>> DeleteRoleTree(Guid sittingKey, SharedRoleTree sharedRoleTree)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() }
            };

            return PostSerialized<bool?>("BasicAdminDeleteRoleTree", parameters, sharedRoleTree);
        }

        /// <summary>
        /// The profile string is sent under USER_NAME, the same key GetUserRoles and the other
        /// per-user calls use for a login. The role sequence goes in the body, so an empty sequence
        /// still produces a request.
        /// </summary>
        public Task<FlowServerResponse<bool?>> SetRoles(Guid sittingKey, string profile, IEnumerable<SharedRole> roles)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() },
                    { "USER_NAME", profile }
                };
            return PostSerialized<bool?>("BasicAdminSetRoles", parameters, roles);
        }

        /// <summary>
        /// Read counterpart of SetRoles: the login travels as USER_NAME and no body is sent.
        /// </summary>
        public Task<FlowServerResponse<IEnumerable<SharedRole>>> GetUserRoles(Guid sittingKey, string login)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() },
                    { "USER_NAME", login }
                };
            return Get<IEnumerable<SharedRole>>("BasicAdminGetUserRoles", parameters);
        }

        #region CustomProperties

        public Task<FlowServerResponse<List<SharedCustomProperty>>> GetCustomProperties(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return Get<List<SharedCustomProperty>>("BasicAdminGetCustomProperties", parameters);
        }

        /// <summary>
        /// Adds USER_NAME so the request asks for one login's custom properties rather than the
        /// global list from GetCustomProperties.
        /// </summary>
        public Task<FlowServerResponse<List<SharedCustomUserProperty>>> GetCustomUserProperties(Guid sittingKey, string login)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "USER_NAME", login }
            };
            return Get<List<SharedCustomUserProperty>>("BasicAdminGetCustomUserProperties", parameters);
        }

        public Task<FlowServerResponse<bool?>> SaveCustomProperty(Guid sittingKey, SharedCustomProperty property)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized<bool?>("BasicAdminSaveCustomProperty", parameters, property);
        }

        /// <summary>
        /// Sends the whole list in one request, and a single bool? comes back for the whole list,
        /// not one per property.
        /// </summary>
        public Task<FlowServerResponse<bool?>> SaveCustomUserProperties(Guid sittingKey, List<SharedCustomUserProperty> properties)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized<bool?>("BasicAdminSaveCustomUserProperties", parameters, properties);
        }

        /// <summary>
        /// This delete goes through Get with the name under CUSTOM_PROPERTY_NAME instead of posting
        /// an object. The name and the sitting key are the only inputs.
        /// </summary>
        public Task<FlowServerResponse<bool?>> DeleteCustomProperty(Guid sittingKey, string name)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() },
                    { "CUSTOM_PROPERTY_NAME", name }
                };
            return Get<bool?>("BasicAdminDeleteCustomProperty", parameters);
        }

        /// <summary>
        /// Needs all three entries: the property name together with the login picks a user-level
        /// value. It is DeleteCustomProperty's map plus USER_NAME.
        /// </summary>
        public Task<FlowServerResponse<bool?>> DeleteCustomUserProperty(Guid sittingKey, string name, string login)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "CUSTOM_PROPERTY_NAME", name },
                { "USER_NAME", login }
            };
            return Get<bool?>("BasicAdminDeleteCustomUserProperty", parameters);
        }

        #endregion CustomProperties

        public Task<FlowServerResponse<List<SharedConnectorSpecies>>> GetConnectorSpecies(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return Get<List<SharedConnectorSpecies>>("BasicAdminGetConnectorSpecies", parameters);
        }

        /// <summary>
        /// The connector service id is sent with Guid.ToString(), the default format of 32 hex
        /// digits in hyphenated 8-4-4-4-12 groups, not with ToShortGuid like the sitting key.
        /// </summary>
        public Task<FlowServerResponse<SharedConnectorService>> GetConnectorService(Guid sittingKey, Guid connectorServiceId)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() },
                    { "CONNECTOR_SERVICE_ID", connectorServiceId.ToString() }
                };
            return Get<SharedConnectorService>("BasicAdminGetConnectorService", parameters);
        }

        /// <summary>
        /// The only async method in the class. It awaits Post and passes a callback that writes the
        /// request text into the outgoing stream, instead of giving an object to PostSerialized.
        /// Because of return await, an exception from Post ends up in the returned task rather than
        /// at call time.
        /// </summary>
        public async Task<FlowServerResponse<string>> SendConnectorServiceRelayMessage(Guid sittingKey, Guid connectorServiceId, Guid connectorId, string login, string request)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() },
                    { "CONNECTOR_SERVICE_ID", connectorServiceId.ToString() },
                    { "CONNECTOR_ID", connectorId.ToString() },
                };
            // The lambda receives a stream from Post. What that stream is and when the callback
            // runs are decided by Post.
            return await Post<string>("BasicAdminSendConnectorServiceRelayMessage", parameters, async stream =>
                                            {
                                                // A StreamWriter built with Encoding.UTF8 can write
                                                // the UTF-8 byte order mark before the text.
                                                // Disposing the writer flushes it and also disposes
                                                // the stream it wraps, so nothing can write to that
                                                // stream after this block.
                                                using (var sw = new StreamWriter(stream, Encoding.UTF8))
                                                {
                                                    // WriteLineAsync appends the writer's newline, so
                                                    // the body is the request text plus a line
                                                    // terminator. A null request writes only the
                                                    // terminator.
                                                    await sw.WriteLineAsync(request);
                                                }
                                            });
        }

        /// <summary>
        /// Here the service id goes through ToShortGuid, the same encoding as the sitting key.
        /// GetConnectorService and SendConnectorServiceRelayMessage send theirs with ToString.
        /// </summary>
        public Task<FlowServerResponse<bool?>> PingConnectorService(Guid sittingKey, Guid connectorServiceName)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() },
                    { "CONNECTOR_SERVICE_ID", connectorServiceName.ToShortGuid() }
                };
            return Get<bool?>("BasicAdminPingConnectorService", parameters);
        }

        /// <summary>
        /// The Guid-keyed credentials map goes in the body. Only the connector id, as ToString
        /// text, and the sitting key go into the parameters.
        /// </summary>
        public Task<FlowServerResponse<SharedConnectorTestCredentialsResult>> TestConnectorCredentials(Guid sittingKey, Guid connectorId, Dictionary<Guid, string> configuration)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() },
                    { "CONNECTOR_ID", connectorId.ToString() }
                };
            return PostSerialized<SharedConnectorTestCredentialsResult>("BasicAdminTestConnectorCredentials", parameters, configuration);
        }

        #region ConnectorUserSetting

        /// <summary>
        /// Per-login read: USER_NAME scopes the result to one user's connector settings.
        /// </summary>
        public Task<FlowServerResponse<List<SharedConnectorUserSettings>>> GetConnectorUserSettings(Guid sittingKey, string login)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() },
                    { "USER_NAME", login }
                };
            return Get<List<SharedConnectorUserSettings>>("BasicAdminGetConnectorUserSettings", parameters);
        }

        /// <summary>
        /// Sends no USER_NAME entry. Besides the sitting key, the list in the body is all the
        /// request carries, and one bool? answers for the whole list.
        /// </summary>
        public Task<FlowServerResponse<bool?>> SaveConnectorUserSettings(Guid sittingKey, List<SharedConnectorUserSettings> connectorUserSettings)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized<bool?>("BasicAdminSaveConnectorUserSettings", parameters, connectorUserSettings);
        }

        #endregion ConnectorUserSetting

        /// <summary>
        /// Returns plain strings, so the caller gets group names with no further structure.
        /// </summary>
        public Task<FlowServerResponse<List<string>>> GetUserGroups(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return Get<List<string>>("BasicAdminGetUserGroups", parameters);
        }

        public Task<FlowServerResponse<bool?>> SetEventConfiguration(Guid sittingKey, SharedEventConfiguration config)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized<bool?>("BasicAdminSetEventConfiguration", parameters, config);
        }

        public Task<FlowServerResponse<List<SharedHelpRequest>>> GetHelpRequests(Guid session)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", session.ToShortGuid() }
                };
            return Get<List<SharedHelpRequest>>("BasicAdminGetHelpRequests", parameters);
        }

        #region AD and LDAP sync methods

        /// <summary>
        /// SHARED_SYNC_SOURCE holds the enum's ToString text. For an enum without the Flags
        /// attribute, a defined member gives its name, and an undefined value gives its number as
        /// digits: for example, (SharedSyncSource)99 becomes "99".
        /// </summary>
        public Task<FlowServerResponse<List<SharedAdSyncConfig>>> GetAdSyncConfigs(SharedSyncSource sharedSyncSource, Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() },
                { "SHARED_SYNC_SOURCE", sharedSyncSource.ToString() }
            };
            return Get<List<SharedAdSyncConfig>>("BasicAdminGetAdSyncConfigs", parameters);
        }

        /// <summary>
        /// Sends SHARED_SYNC_SOURCE the same way GetAdSyncConfigs does, and adds the configs as the
        /// body.
        /// </summary>
        public Task<FlowServerResponse<bool?>> SaveAdSyncConfigs(SharedSyncSource sharedSyncSource, Guid sittingKey, IEnumerable<SharedAdSyncConfig> configs)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() },
                    { "SHARED_SYNC_SOURCE", sharedSyncSource.ToString() }
                };
            return PostSerialized<bool?>("BasicAdminSaveAdSyncConfigs", parameters, configs);
        }

        /// <summary>
        /// Sends BasicAdminSyncAd through Get with no body. The sync source entry is the only input
        /// besides the sitting key.
        /// </summary>
        public Task<FlowServerResponse<bool?>> SyncAd(SharedSyncSource sharedSyncSource, Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() },
                    { "SHARED_SYNC_SOURCE", sharedSyncSource.ToString() }
                };
            return Get<bool?>("BasicAdminSyncAd", parameters);
        }

        /// <summary>
        /// Forms a pair with GetAdLdapConfig: this method posts a SharedAdLdapConfig, and that one
        /// asks Get for the same type back.
        /// </summary>
        public Task<FlowServerResponse<bool?>> SaveAdLdapConfig(Guid sittingKey, SharedAdLdapConfig sharedAdLdapConfig)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized<bool?>("BasicAdminSaveAdLdapConfig", parameters, sharedAdLdapConfig);

        }

        public Task<FlowServerResponse<SharedAdLdapConfig>> GetAdLdapConfig(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() }
            };
            return Get<SharedAdLdapConfig>("BasicAdminGetAdLdapConfig", parameters);
        }

        /// <summary>
        /// Same save-and-read pairing as the LDAP config, with GetAdAzureConfig asking for
        /// SharedAdAzureConfig.
        /// </summary>
        public Task<FlowServerResponse<bool?>> SaveAdAzureConfig(Guid sittingKey, SharedAdAzureConfig sharedAdAzureConfig)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() }
            };
            return PostSerialized<bool?>("BasicAdminSaveAdAzureConfig", parameters, sharedAdAzureConfig);

        }

        public Task<FlowServerResponse<SharedAdAzureConfig>> GetAdAzureConfig(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() }
            };
            return Get<SharedAdAzureConfig>("BasicAdminGetAdAzureConfig", parameters);
        }

        #endregion AD and LDAP sync methods

        #region Devices

        public Task<FlowServerResponse<List<SharedDevice>>> GetDevices(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };

            return Get<List<SharedDevice>>("BasicAdminGetDevices", parameters);
        }

        /// <summary>
        /// Takes a userId but sends it under USER_NAME, the key the other per-user calls use. The
        /// result type is SharedDeviceSitting, not SharedDevice.
        /// </summary>
        public Task<FlowServerResponse<List<SharedDeviceSitting>>> GetDevicesByUserId(Guid sittingKey, string userId)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                    ,{ "USER_NAME", userId }
                };

            return Get<List<SharedDeviceSitting>>("BasicAdminGetDevicesByUserId", parameters);
        }

        public Task<FlowServerResponse<bool?>> SaveDevice(Guid sittingKey, SharedDevice device)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() }
            };

            return PostSerialized<bool?>("BasicAdminSaveDevice", parameters, device);
        }

        /// <summary>
        /// Reads a setting as bool?. No value is a third possible outcome besides true and false.
        /// </summary>
        public Task<FlowServerResponse<bool?>> IsDeviceManagementEnabled(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sittingKey.ToShortGuid() }
            };
            return Get<bool?>("BasicAdminIsDeviceManagementEnabled", parameters);
        }
        #endregion Devices

        /// <summary>
        /// The help-request calls take the object first and the sitting key last, the reverse of
        /// most methods here. All four post the object as the body and differ only in operation
        /// name.
        /// </summary>
        public Task<FlowServerResponse<bool?>> SaveHelpRequest(SharedHelpRequest sharedHelpRequest, Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized<bool?>("BasicAdminSaveHelpRequest", parameters, sharedHelpRequest);
        }
        public Task<FlowServerResponse<bool?>> DeleteHelpRequest(SharedHelpRequest sharedHelpRequest, Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized<bool?>("BasicAdminDeleteHelpRequest", parameters, sharedHelpRequest);
        }
        public Task<FlowServerResponse<bool?>> TakeOverHelpRequest(SharedHelpRequest sharedHelpRequest, Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized<bool?>("BasicAdminTakeOverHelpRequest", parameters, sharedHelpRequest);
        }
        public Task<FlowServerResponse<bool?>> SetHelpRequestInProgress(SharedHelpRequest sharedHelpRequest, Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized<bool?>("BasicAdminSetHelpRequestInProgress", parameters, sharedHelpRequest);
        }

        /// <summary>
        /// The operation name is BasicAdminAdGetDirectoryGroups, which is not built from the method
        /// name. A rename on either side has to keep this string as it is.
        /// </summary>
        public Task<FlowServerResponse<IEnumerable<SharedActiveDirectoryGroups>>> GetActiveDirectoryGroups(SharedSyncSource sharedSyncSource,Guid sitting)
        {
            var parameters = new Dictionary<string, string>
            {
                { "SITTING_KEY", sitting.ToShortGuid() },
                { "SHARED_SYNC_SOURCE", sharedSyncSource.ToString() }
            };
            return Get<IEnumerable<SharedActiveDirectoryGroups>>("BasicAdminAdGetDirectoryGroups", parameters);
        }

        /// <summary>
        /// Sends BasicAdminGetAdminDisplaySettings, whose wording differs from the method name.
        /// Match requests by this string, not by the method name.
        /// </summary>
        public Task<FlowServerResponse<SharedAdminContentDisplaySettings>> GetAdminContentDisplaySettingsGroups(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return Get<SharedAdminContentDisplaySettings>("BasicAdminGetAdminDisplaySettings", parameters);
        }

        public Task<FlowServerResponse<IEnumerable<SharedExternalProvider>>> GetExternalProviders(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };

            return Get<IEnumerable<SharedExternalProvider>>("BasicAdminGetExternalProviders", parameters);
        }

        /// <summary>
        /// Saving goes to BasicAdminPostExternalProvider. DeleteExternalProvider posts the same
        /// object type to BasicAdminDeleteExternalProvider.
        /// </summary>
        public Task<FlowServerResponse<bool?>> SaveExternalProvider(Guid sittingKey, SharedExternalProvider sharedExternalProvider)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized<bool?>("BasicAdminPostExternalProvider", parameters, sharedExternalProvider);
        }

        public Task<FlowServerResponse<bool?>> DeleteExternalProvider(Guid sittingKey, SharedExternalProvider sharedExternalProvider)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized<bool?>("BasicAdminDeleteExternalProvider", parameters, sharedExternalProvider);
        }

        #region ApplicationPermissions

        public Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetEnvironmentRoleTrees(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };

            return Get<IEnumerable<SharedRoleTree>>("BasicAdminGetEnvironmentRoleTrees", parameters);
        }

        /// <summary>
        /// Returns the same SharedRoleTree sequence type as GetRoleTrees and
        /// GetEnvironmentRoleTrees. Only the operation name differs among the three.
        /// </summary>
        public Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetAllRolesTreesDividedIntoSections(Guid session)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", session.ToShortGuid() }
                };

            return Get<IEnumerable<SharedRoleTree>>("BasicAdminGetAllRolesTreesDividedIntoSections", parameters);
        }
        #endregion ApplicationPermissions

        public Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> GetOpenIdConfiguration(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };

            return Get<SharedUltimateOpenIdConfiguration>("BasicAdminGetOpenIdConfiguration", parameters);
        }

        /// <summary>
        /// Like the help-request calls, this takes the sitting key as its last argument.
        /// </summary>
        public Task<FlowServerResponse<bool?>> SaveOpenIdConfiguration(SharedUltimateOpenIdConfiguration openIdConfiguration, Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return PostSerialized<bool?>("BasicAdminSaveOpenIdConfiguration", parameters, openIdConfiguration);
        }

        /// <summary>
        /// Deletion is a Get that sends no object or id, so the sitting key is the only input.
        /// </summary>
        public Task<FlowServerResponse<bool?>> DeleteOpenIdConfiguration(Guid sittingKey)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", sittingKey.ToShortGuid() }
                };
            return Get<bool?>("BasicAdminDeleteOpenIdConfiguration", parameters);
        }

        /// <summary>
        /// The sitting key comes last for the lockout, unlock and by-role calls. The user id is
        /// sent under USER_NAME.
        /// </summary>
        public Task<FlowServerResponse<SharedUserLockoutInfo>> GetLockedOutInfo(string userId, Guid session)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", session.ToShortGuid() },
                    { "USER_NAME", userId }
                };

            return Get<SharedUserLockoutInfo>("BasicAdminGetLockedOutInfo", parameters);
        }

        /// <summary>
        /// Uses the non-generic Get, which returns FlowServerVoidResponse with no result value,
        /// even though the operation name describes a change.
        /// </summary>
        public Task<FlowServerVoidResponse> UnlockUser(string userId, Guid session)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", session.ToShortGuid() },
                    { "USER_NAME", userId }
                };

            return Get("BasicAdminUnlockUser", parameters);
        }

        /// <summary>
        /// The role string is sent as ROLE. The result reuses SharedUserProfile, the same item type
        /// as GetUserProfiles.
        /// </summary>
        public Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUsersByRole(string role, Guid session)
        {
            var parameters = new Dictionary<string, string>
                {
                    { "SITTING_KEY", session.ToShortGuid() },
                    { "ROLE", role }
                };

            return Get<IEnumerable<SharedUserProfile>>("BasicAdminGetUsersByRole", parameters);
        }

        #region ConnectorManagementUI

        /// <summary>
        /// Only the sitting key and CONNECTOR_ID go into the map. The connector id uses ToString,
        /// like the other connector ids in this class.
        /// </summary>
        public Task<FlowServerResponse<SharedConnectorTaskUI>> GetConnectorManagementUI(Guid session,Guid connectorId, string flowSessionLogin, string role)
        {
            var conf = new Dictionary<string, string>
                           {
                               {"SITTING_KEY", session.ToShortGuid() },
                               {"CONNECTOR_ID", connectorId.ToString()}
                           };

            return Get<SharedConnectorTaskUI>("BasicAdminGetConnectorManagementUI", conf);
        }

        #endregion ConnectorManagementUI
    }
}
