/*
 * Declares the server calls for managing application packages, generic over the token type TToken
 * that identifies the caller's sitting. Every call takes a TToken and a TimeMeasurement and
 * returns a FlowServerResponse that wraps its payload; every save and remove call returns a
 * nullable bool. Packages can be listed or read by package or folder identifier, and their
 * configuration is saved piece by piece. They can also be exported and imported through stream
 * callbacks, locked, and tied to per-user details.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Framework.Diagnostic;
using System;
using System.Collections.Generic;
using System.IO;

namespace ElbeRix.Flow.Communication.Interfaces
{
    public interface IApplicationPackageServer<TToken> : IFlowServerGateway
    {
        /// <summary>
        /// Returns basic records for all packages; GetApplicationPackageBasicCollectionByFolderId
        /// further down returns a single record for one folder instead.
        /// </summary>
        FlowServerResponse<List<SharedApplicationPackageBasic>> GetApplicationPackageBasicCollection(TToken sitting, TimeMeasurement timeMeasurement);
        FlowServerResponse<bool?> SaveApplicationPackageBasic(TToken sitting, SharedApplicationPackageBasic sharedApplicationPackageBasic, TimeMeasurement timeMeasurement);
        FlowServerResponse<bool?> RemoveApplicationPackage(TToken sitting, Guid applicationPackageIdentifier, TimeMeasurement timeMeasurement);
        FlowServerResponse<SharedApplicationPackageConfiguration> GetApplicationPackageConfiguration(TToken sitting, Guid applicationPackageIdentifier, TimeMeasurement timeMeasurement);
        /// <summary>
        /// This call and the next three each take a package identifier and a list for one section
        /// of the configuration that GetApplicationPackageConfiguration returns: connectors, role
        /// groups, properties or portal tab codes.
        /// </summary>
        FlowServerResponse<bool?> SaveApplicationPackageConnectors(TToken sitting, Guid applicationPackageIdentifier, List<SharedApplicationPackageConnector> connectors, TimeMeasurement timeMeasurement);
        FlowServerResponse<bool?> SaveApplicationPackageRoleGroups(TToken sitting, Guid applicationPackageIdentifier, List<SharedRoleTree> roleGroups, TimeMeasurement timeMeasurement);
        FlowServerResponse<bool?> SaveApplicationPackageProperties(TToken sitting, Guid applicationPackageIdentifier, List<SharedCustomProperty> properties, TimeMeasurement timeMeasurement);
        FlowServerResponse<bool?> SaveApplicationPackagePortalTabs(TToken sitting, Guid applicationPackageIdentifier, List<Guid> portalTabsCodes, TimeMeasurement timeMeasurement);
        FlowServerResponse<IEnumerable<TabBaseViewModel>> GetPortalTabs(TToken sitting, TimeMeasurement time);
        /// <summary>
        /// Export and import exchange package content through an Action&lt;Stream&gt; callback, so
        /// the caller supplies code that works on the stream rather than receiving or sending a
        /// byte array. Export is keyed by a package folder, while import takes no identifier at
        /// all.
        /// </summary>
        FlowServerResponse<bool?> ExportPackage(TToken sitting, Guid applicationPackageFolderId, Action<Stream> streamIoOperation, TimeMeasurement time);
        FlowServerResponse<bool?> ImportPackage(TToken sitting, Action<Stream> actionStream, TimeMeasurement time);
        /// <summary>
        /// Lock status is set by folder identifier together with a lock details object, not by
        /// package identifier.
        /// </summary>
        FlowServerResponse<bool?> SetPackageLockStatus(TToken sitting, Guid folderIdentifier, SharedApplicationPackageLockDetails lockDetails, TimeMeasurement time);
        /// <summary>
        /// Connectors are looked up by workflow identifier here, not by package identifier.
        /// </summary>
        FlowServerResponse<IEnumerable<SharedApplicationPackageConnector>> GetApplicationPackageConnectors(TToken sittingKey, Guid workflowId, TimeMeasurement measure);
        /// <summary>
        /// User details are read by login string and saved back as one whole object.
        /// </summary>
        FlowServerResponse<SharedApplicationPackageUserDetails> GetApplicationPackageUserDetails(TToken sittingKey, string userLogin, TimeMeasurement measure);
        FlowServerResponse<bool?> SaveApplicationPackageUserDetails(TToken sittingKey, SharedApplicationPackageUserDetails packageUserDetails, TimeMeasurement measure);
        FlowServerResponse<IEnumerable<SharedApplicationPackageRoleTrees>> GetApplicationPackageRoleTrees(TToken sittingKey, TimeMeasurement measure);
        FlowServerResponse<IEnumerable<SharedApplicationPackageCustomProperty>> GetApplicationPackageProperties(TToken sittingKey, TimeMeasurement measure);
        /// <summary>
        /// This call and the two ByFolderId calls put the identifier before the token, unlike every
        /// other member. If TToken is Guid, swapped arguments still compile, so keep that order.
        /// </summary>
        FlowServerResponse<bool?> MenuIsApplicationPackage(Guid menuId, TToken sittingKey, TimeMeasurement measure);
        FlowServerResponse<SharedApplicationPackageBasic> GetApplicationPackageBasicCollectionByFolderId(Guid targetFolderId, TToken sitting, TimeMeasurement timeMeasurement);
        FlowServerResponse<SharedApplicationPackageConfiguration> GetApplicationPackageByFolderId(Guid targetFolderId, TToken sittingKey, TimeMeasurement measure);
    }
}
