/*
 * Acts as a client-side proxy for workflow administration. Each method turns one call into a named
 * remote operation on the inherited Get, Post, PostSerialized or PostAsync helpers, together with
 * a dictionary of string parameters that always contains the sitting key. Identifiers are mostly
 * sent as ToShortGuid strings, and flags as bool.ToString text. Larger inputs such as server
 * objects, folders, version data and schedule configurations go through PostSerialized as a
 * request body, while a few calls write the body themselves through a stream callback. The class
 * holds no fields, so each call depends only on its arguments and on the channel and serializer
 * given to the base class at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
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
    /// Serves both the Guid-keyed admin interface and the gateway interface with the same set of
    /// remote calls.
    /// </summary>
    internal class RemoteWorkflowAdminServer : RemoteBase, IWorkflowAdminServer<Guid>, IFlowServerGateway
    {
        /// <summary>
        /// The base class gets a NullDiagnosticConfiguration rather than one supplied by the
        /// caller; the channel and serializer are passed through unchanged.
        /// </summary>
        public RemoteWorkflowAdminServer(IRemoteChannel channel, ISerializer serializer) : base(channel, serializer, new NullDiagnosticConfiguration())
        {
        }

        public Task<FlowServerResponse<IEnumerable<SharedFlowServerObject>>> GetServerObjects(Guid sittingKey)
        {
            // The sitting key is the only parameter, so the whole object list comes back in one
            // response with no filtering on this side.
            return Get<IEnumerable<SharedFlowServerObject>>("WorkflowAdminGetServerObjects", new Dictionary<string, string> { { "SITTING_KEY", sittingKey.ToShortGuid() } });
        }

        public Task<FlowServerResponse<SharedFlowServerObject>> GetServerObjectOrNull(Guid sittingKey, Guid objectIdentity, bool withArchiveVersions)
        {
            // The archive flag travels as "True" or "False" under WITH_ARCHIVE, next to the object
            // id in ToShortGuid form.
            return Get<SharedFlowServerObject>("WorkflowAdminGetServerObject",
                new Dictionary<string, string>
                {
                    {"SITTING_KEY",sittingKey.ToShortGuid()},
                    {"ADMIN_SERVER_OBJECT_ID", objectIdentity.ToShortGuid() },
                    {"WITH_ARCHIVE", withArchiveVersions.ToString()}
                });
        }

        public Task<FlowServerResponse<SharedFlowServerObjectWrapper>> GetServerObjectFromVersionIdentity(Guid sittingKey, Guid versionIdentity)
        {
            // Resolves from a version id alone, so no object id is sent, and the result is the
            // wrapper type rather than the plain object.
            return Get<SharedFlowServerObjectWrapper>("WorkflowAdminGetServerObjectFromVersionId", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()},
                {"ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentity.ToShortGuid() }
            });
        }

        public Task<FlowServerResponse<bool?>> SaveServerObject(Guid sittingKey, SharedFlowServerObject sharedFlowServerObject)
        {
            // The object is the serialized request body and only the sitting key is a parameter;
            // the nullable bool carries the server's answer.
            return PostSerialized<bool?>("WorkflowAdminSaveServerObject", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()}
            }, sharedFlowServerObject);
        }

        public Task<FlowServerResponse<bool?>> CreateServerObjectWithVersionData(Guid sittingKey, SharedFlowServerObject sharedFlowServerObject, string data)
        {
            // The object and the raw data string are packed into one
            // SharedFlowServerObjectWithData, so both reach the server in a single serialized
            // body.
            return PostSerialized<bool?>("WorkflowAdminCreateServerObjectWithVersionData", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()}
            }, new SharedFlowServerObjectWithData { SharedFlowServerObject = sharedFlowServerObject, Data = data });
        }

        public Task<FlowServerResponse<bool?>> UpdateServerObjects(Guid sittingKey, List<SharedFlowServerObject> sharedFlowServerObjects)
        {
            // The whole list is serialized as one body, so every object in it goes out in a single
            // request rather than one call per item.
            return PostSerialized<bool?>("WorkflowAdminUpdateServerObjects", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()}
            }, sharedFlowServerObjects);
        }

        public Task<FlowServerResponse<IEnumerable<SharedFlowServerObjectVersion>>> GetAllVersions(Guid sittingKey, Guid objectIdentity)
        {
            return Get<IEnumerable<SharedFlowServerObjectVersion>>("WorkflowAdminGetAllVersions",
                new Dictionary<string, string>
                {
                    {"SITTING_KEY",sittingKey.ToShortGuid()},
                    {"ADMIN_SERVER_OBJECT_ID", objectIdentity.ToShortGuid() }
                });
        }

        public Task<FlowServerResponse<SharedFlowServerObjectVersion>> GetVersionOrNull(Guid sittingKey, Guid objectIdentity, Guid version)
        {
            // A specific version is addressed by both the object id and the version id, each sent
            // in ToShortGuid form.
            return Get<SharedFlowServerObjectVersion>("WorkflowAdminGetSpecificVersion",
                new Dictionary<string, string>
                {
                    {"SITTING_KEY",sittingKey.ToShortGuid()},
                    {"ADMIN_SERVER_OBJECT_ID", objectIdentity.ToShortGuid() },
                    {"ADMIN_SERVER_OBJECT_VERSION_ID", version.ToShortGuid() }
                });
        }

        public Task<FlowServerResponse<SharedFlowServerObjectVersion>> CreateServerObjectVersion(Guid sittingKey, Guid objectIdentity, Guid versionIdentityOrEmpty,
            Guid sourceVersionIdentityOrEmpty, bool forceToCreate)
        {
            // All five parameters are always put in the dictionary, whatever the caller passed for
            // the two optional version ids; forceToCreate is sent as "True" or "False".
            return Get<SharedFlowServerObjectVersion>("WorkflowAdminCreateServerObjectVersion", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()},
                {"ADMIN_SERVER_OBJECT_ID", objectIdentity.ToShortGuid() },
                {"ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentityOrEmpty.ToShortGuid() },
                {"ADMIN_SERVER_OBJECT_VERSION_SOURCE_ID", sourceVersionIdentityOrEmpty.ToShortGuid() },
                {"ADMIN_FORCE_CREATE_VERSION", forceToCreate.ToString() }
            });
        }


        public Task<FlowServerResponse<IEnumerable<SharedFlowServerFolder>>> GetServerFolders(Guid sittingKey)
        {
            return Get<IEnumerable<SharedFlowServerFolder>>("WorkflowAdminGetServerFolders", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()}
            });
        }

        public Task<FlowServerResponse<bool?>> SaveServerFolder(Guid sittingKey, SharedFlowServerFolder folder)
        {
            // Saving and the removal below both post the full folder as the body; only the
            // operation name tells them apart.
            return PostSerialized<bool?>("WorkflowAdminSaveServerFolder", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()}
            }, folder);
        }

        public Task<FlowServerResponse<bool?>> RemoveServerObjectFolder(Guid sittingKey, SharedFlowServerFolder folder)
        {
            return PostSerialized<bool?>("WorkflowAdminRemoveServerFolder", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()}
            }, folder);
        }

        public Task<FlowServerResponse<bool?>> SaveServerObjectVersionData(Guid sittingKey, SharedFlowServerVersionData versionData)
        {
            // Version content and version metadata are saved by separate operations: this one
            // posts a SharedFlowServerVersionData body, and the next posts the
            // SharedFlowServerObjectVersion itself.
            return PostSerialized<bool?>("WorkflowAdminSaveServerObjectVersionData", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()}
            }, versionData);
        }

        public Task<FlowServerResponse<bool?>> SaveServerObjectVersionMetaData(Guid sittingKey, SharedFlowServerObjectVersion versionObject)
        {
            return PostSerialized<bool?>("WorkflowAdminSaveServerObjectVersionMetaData", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()}
            }, versionObject);
        }

        public Task<FlowServerResponse<SharedFlowServerObjectVersion>> CommitServerObjectVersion(Guid sittingKey, Guid versionIdentity, string commitMessage)
        {
            // The commit goes through Get, with the message placed as a plain parameter string
            // rather than a body; the response carries the resulting version object.
            return Get<SharedFlowServerObjectVersion>("WorkflowAdminCommitServerObjectVersion", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()},
                {"ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentity.ToShortGuid()},
                {"ADMIN_COMMIT_MESSAGE",commitMessage }
            });
        }

        public Task<FlowServerResponse<bool?>> RevertServerObjectVersion(Guid sittingKey, Guid versionIdentity)
        {
            // Only the version id is needed, with no object id.
            return Get<bool?>("WorkflowAdminRevertServerObjectVersion", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()},
                {"ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentity.ToShortGuid()}
            });
        }

        public Task<FlowServerResponse<string>> GetServerObjectVersionData(Guid sittingKey, Guid versionIdentity)
        {
            // The version content comes back as a single string inside the response.
            return Get<string>("WorkflowAdminGetServerObjectVersionData", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()},
                {"ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentity.ToShortGuid()}
            });
        }

        public Task<FlowServerResponse<bool?>> PublishServerObject(Guid sittingKey, SharedFlowServerObjectPublication serverObjectPublication)
        {
            // Publishing posts a full publication object, whereas unpublishing below needs only
            // the version id and uses Get.
            return PostSerialized<bool?>("WorkflowAdminPublishServerObject", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()}
            }, serverObjectPublication);
        }

        public Task<FlowServerResponse<bool?>> UnpublishServerObject(Guid sittingKey, Guid versionIdentifier)
        {
            return Get<bool?>("WorkflowAdminUnpublishServerObject", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()},
                {"ADMIN_SERVER_OBJECT_VERSION_ID", versionIdentifier.ToShortGuid()}
            });
        }

        public Task<FlowServerResponse<List<SharedConnectorSpecies>>> GetConnectorSpecies(Guid sitting)
        {
            // This lookup and the three after it share one shape: only the sitting key is sent,
            // and a List of the named type is returned.
            return Get<List<SharedConnectorSpecies>>("WorkflowAdminGetConnectorSpecies", new Dictionary<string, string>
            {
                {"SITTING_KEY",sitting.ToShortGuid()}
            });
        }

        public Task<FlowServerResponse<List<SharedDesignerConnector>>> GetConnectors(Guid sitting)
        {
            return Get<List<SharedDesignerConnector>>("WorkflowAdminGetConnectors", new Dictionary<string, string>
            {
                {"SITTING_KEY",sitting.ToShortGuid()}
            });
        }

        public Task<FlowServerResponse<List<SharedEventConfiguration>>> GetEventConfigurations(Guid sitting)
        {
            return Get<List<SharedEventConfiguration>>("WorkflowAdminGetEventConfigurations", new Dictionary<string, string>
            {
                {"SITTING_KEY",sitting.ToShortGuid()}
            });
        }

        public Task<FlowServerResponse<List<SharedRoleTree>>> GetRoleTrees(Guid sitting)
        {
            return Get<List<SharedRoleTree>>("WorkflowAdminGetDesignerRoleTress", new Dictionary<string, string>
            {
                {"SITTING_KEY",sitting.ToShortGuid()}
            });
        }

        /// <summary>
        /// This is an explicit interface implementation, so it can be called only through an
        /// IWorkflowAdminServer&lt;Guid&gt; reference, not through the class type.
        /// </summary>
        Task<FlowServerResponse<List<SharedCustomProperty>>> IWorkflowAdminServer<Guid>.GetCustomProperties(Guid sittingKey)
        {
            return Get<List<SharedCustomProperty>>("WorkflowAdminGetCustomProperties", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()}
            });
        }

        public Task<FlowServerResponse<PackedContent>> ExecuteAdHocConnectorTaskAsync(Guid sitting, SharedAdHocConnectorTask task, CancellationToken cancellationToken)
        {
            // Uses Post with a body-writing callback instead of PostSerialized, so the task is
            // written by the injected Serializer straight into the request stream.
            return Post<PackedContent>("WorkflowAdminExecuteAdHocConnectorTask"
                , new Dictionary<string, string>
                {
                    {"SITTING_KEY",sitting.ToShortGuid()}
                }, requestStream =>
                {
                    // Serialization runs synchronously inside the callback, which is why an
                    // already completed task is returned next.
                    Serializer.Serialize(task, requestStream);
                    return Task.CompletedTask;
                }
            );
        }

        public Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUsersByType(Guid sittingKey, SharedUserType type)
        {
            // The user type is sent as the enum's ToString text, which is the member name for a
            // defined value or its number for an undefined one.
            return Get<IEnumerable<SharedUserProfile>>("WorkflowAdminGetUsersByType"
                , new Dictionary<string, string>
                {
                    {"SITTING_KEY",sittingKey.ToShortGuid()},
                    {"USER_TYPE",type.ToString()}
                }
            );
        }

        public Task<FlowServerResponse<bool?>> DistributeVersion(Guid sitting, Guid serverObjectId, Guid versionId, string comment)
        {
            // The comment string is the serialized body, while the object id and version id travel
            // as parameters.
            return PostSerialized<bool?>("WorkflowAdminDistributeVersion"
                , new Dictionary<string, string>
                {
                    {"SITTING_KEY", sitting.ToShortGuid()},
                    {"ADMIN_SERVER_OBJECT_ID",serverObjectId.ToShortGuid()},
                    {"ADMIN_SERVER_OBJECT_VERSION_ID",versionId.ToShortGuid()}
                },
                comment
            );
        }

        public ValueTask<FlowServerResponse<bool?>> DistributeVersionData(Guid sitting, Guid versionId, Func<Stream, ValueTask> streamIoOperation)
        {
            // Unlike the other calls, this returns a ValueTask and hands the caller's stream
            // callback straight to PostAsync. The caller therefore decides which bytes go into the
            // body and must finish writing by the time its ValueTask completes.
            return PostAsync<bool?>("WorkflowAdminDistributeVersionData"
                , new Dictionary<string, string>
                {
                    {"SITTING_KEY", sitting.ToShortGuid()},
                    {"ADMIN_SERVER_OBJECT_VERSION_ID",versionId.ToShortGuid()}
                },
                streamIoOperation
            );
        }

        public Task<FlowServerResponse<SharedFlowServerObjectScheduleConfiguration>> GetScheduleConfiguration(Guid sitting, Guid serverObjectIdentifier)
        {
            // The schedule is addressed by object id, not by version id.
            return Get<SharedFlowServerObjectScheduleConfiguration>("WorkflowAdminGetScheduleConfiguration"
                , new Dictionary<string, string>
                {
                    {"SITTING_KEY", sitting.ToShortGuid()},
                    {"ADMIN_SERVER_OBJECT_ID",serverObjectIdentifier.ToShortGuid()}
                }
            );
        }

        public Task<FlowServerResponse<bool?>> SaveScheduleConfiguration(Guid sitting, SharedFlowServerObjectScheduleConfiguration scheduleConfiguration)
        {
            // The configuration object is the body, so any object id it needs travels inside it
            // rather than as a parameter.
            return PostSerialized<bool?>("WorkflowAdminSaveScheduleConfiguration"
                , new Dictionary<string, string>
                {
                    {"SITTING_KEY", sitting.ToShortGuid()}
                }
                , scheduleConfiguration
            );
        }

        public Task<FlowServerResponse<bool?>> RunMachineFlowAsync(Guid sitting, Guid serverObjectIdentifier, string machineUser)
        {
            // The machine user string goes into the dictionary as given; a null is kept as a null
            // value, because Dictionary allows null values.
            return Get<bool?>("WorkflowAdminRunMachineFlow", new Dictionary<string, string>
            {
                {"SITTING_KEY",sitting.ToShortGuid()},
                {"ADMIN_SERVER_OBJECT_ID",serverObjectIdentifier.ToShortGuid()},
                {"ADMIN_MACHINE_USER",machineUser}
            });
        }

        public Task<FlowServerResponse<Guid>> GetApplicationPackageId(Guid sittingKey, Guid workflowVersion)
        {
            // The result type is a non-nullable Guid, so the package id comes back directly inside
            // the response wrapper.
            return Get<Guid>("WorkflowAdminGetApplicationPackageId", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()},
                {"WORKFLOW_VERSION",workflowVersion.ToShortGuid()}
            });
        }

        public Task<FlowServerResponse<bool?>> UpdateFlowServerObjectAndWorkflowHeader(Guid sitting, Guid applicationPackageId,
            SharedFlowServerObject sharedFlowServerObject)
        {
            // The package id and the object reach the server in one request: the id as a
            // ToShortGuid parameter and the object as the serialized body.
            return PostSerialized<bool?>("WorkflowAdminUpdateFlowServerObjectAndWorkflowHeader",
                new Dictionary<string, string>
                {
                    {"SITTING_KEY", sitting.ToShortGuid()},
                    {"APPLICATION_PACKAGE_IDENTITY", applicationPackageId.ToShortGuid()}
                },
                sharedFlowServerObject
            );
        }

        public Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> GetOpenIdConfiguration(Guid sittingKey)
        {
            return Get<SharedUltimateOpenIdConfiguration>("WorkflowAdminGetOpenIdConfiguration", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()}
            });
        }

        public Task<FlowServerResponse<SharedConnectorTaskUI>> GetConnectorTaskConfigurationUI(Guid sittingKey, Guid connectorId, string login, string role, bool informationOnly)
        {
            // The connector id uses Guid.ToString, the 36-character hyphenated form, rather than
            // the ToShortGuid form used for the sitting key.
            return Get<SharedConnectorTaskUI>("BasicAdminGetConnectorTaskConfigurationUI", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()},
                {"CONNECTOR_ID", connectorId.ToString() },
                {"WITH_ARCHIVE", informationOnly.ToString()}
            });
        }

        public Task<FlowServerResponse<SharedDesignerWorkflowHeader>> GetSharedDesignerWorkflowHeader(Guid sittingKey, Guid versionIdentifier)
        {
            // The version id is sent under WORKFLOW_VERSION, the same key GetApplicationPackageId
            // uses for its workflow version.
            return Get<SharedDesignerWorkflowHeader>("WorkflowAdminGetSharedDesignerWorkflowHeader", new Dictionary<string, string>
            {
                {"SITTING_KEY",sittingKey.ToShortGuid()},
                {"WORKFLOW_VERSION", versionIdentifier.ToShortGuid()}
            });
        }

        /// <summary>
        /// This is the only async method here; it awaits Post and returns its result unchanged, so
        /// the async wrapper adds no logic of its own.
        /// </summary>
        public async Task<FlowServerResponse<string>> GetConnectorServiceOperationMetadata(Guid sittingKey, Guid connectorServiceId, Guid connectorId, string login, string role, string request)
        {
            // Both the connector service id and the connector id are sent in Guid.ToString form,
            // and the request text becomes the body.
            return await Post<string>("BasicAdminGetConnectorServiceOperationMetadata", new Dictionary<string, string>
                {
                    {"SITTING_KEY", sittingKey.ToShortGuid() },
                    {"CONNECTOR_SERVICE_ID", connectorServiceId.ToString() },
                    {"CONNECTOR_ID", connectorId.ToString() }
                }, 
                async stream =>
                { 
                    // With the default constructor, the StreamWriter writes UTF-8 without a byte
                    // order mark, and disposing it flushes the text and also disposes the request
                    // stream. WriteLineAsync appends a line terminator after the request.
                    using (var sw = new StreamWriter(stream))
                        await sw.WriteLineAsync(request);
                });
        }
        /// <summary>
        /// Migrates a task configuration to a target connector: the source configuration is the
        /// body text, and the source version and target connector id are parameters.
        /// </summary>
        public Task<FlowServerResponse<SharedConnectorTaskMigrationResults>> MigrateConnectorTaskAsync(Guid flowSessionSittingKey, Guid toConnectorId, string fromTaskConfig, string fromVersion, string flowSessionLogin)
        {
            return Post<SharedConnectorTaskMigrationResults>("WorkflowAdminMigrateConnectorServiceTask", new Dictionary<string, string>
                {
                    {"SITTING_KEY", flowSessionSittingKey.ToShortGuid() },
                    {"CONNECTOR_ID", toConnectorId.ToString() },
                    {"CONNECTOR_TASK_MIGRATE_FROM_VERSION", fromVersion }
                }, 
                async stream =>
                {
                    // WriteAsync writes the configuration with no trailing line terminator, unlike
                    // the metadata request above; disposal again flushes the writer and closes the
                    // request stream.
                    using (var sw = new StreamWriter(stream))
                        await sw.WriteAsync(fromTaskConfig);
                });
        }
    }
}
