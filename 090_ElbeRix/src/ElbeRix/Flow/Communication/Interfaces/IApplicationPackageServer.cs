/*
 * Declares the asynchronous server contract for application packages: listing and saving package
 * basics, editing a package's connectors, role groups, custom properties and portal tabs, locking
 * folders, reading and saving per-user package details, and moving whole packages in and out as
 * streams. Every call is identified by a sitting token of the generic type TToken. Every result
 * comes wrapped in a FlowServerResponse, and saves report a nullable bool.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>
    /// TToken is left open, so each implementer picks how a sitting is represented; the
    /// authentication interface instead passes sitting keys as Guid.
    /// </summary>
    public interface IApplicationPackageServer<TToken> : IFlowServerGateway
    {
        Task<FlowServerResponse<List<SharedApplicationPackageBasic>>> GetApplicationPackageBasicCollection(TToken sitting);
        Task<FlowServerResponse<bool?>> SaveApplicationPackageBasic(TToken sitting, SharedApplicationPackageBasic sharedApplicationPackageBasic);
        Task<FlowServerResponse<bool?>> RemoveApplicationPackage(TToken sitting, Guid applicationPackageIdentifier);
        Task<FlowServerResponse<SharedApplicationPackageConfiguration>> GetApplicationPackageConfiguration(TToken sitting, Guid applicationPackageIdentifier);
        /// <summary>
        /// The connector, role group, property and portal tab saves each take the package
        /// identifier plus one list for that single part of the package.
        /// </summary>
        Task<FlowServerResponse<bool?>> SaveApplicationPackageConnectors(TToken sitting, Guid applicationPackageIdentifier, List<SharedApplicationPackageConnector> connectors);
        Task<FlowServerResponse<bool?>> SaveApplicationPackageRoleGroups(TToken sitting, Guid applicationPackageIdentifier, List<SharedRoleTree> roleGroups);
        Task<FlowServerResponse<bool?>> SaveApplicationPackageProperties(TToken sitting, Guid applicationPackageIdentifier, List<SharedCustomProperty> properties);
        Task<FlowServerResponse<bool?>> SaveApplicationPackagePortalTabs(TToken sitting, Guid applicationPackageIdentifier, List<Guid> portalTabsCodes);
        Task<FlowServerResponse<IEnumerable<TabBaseViewModel>>> GetPortalTabs(TToken sitting);
        /// <summary>
        /// Export selects the package by its folder identifier, not by package identifier, and
        /// hands the content to the caller through the Action&lt;Stream&gt; callback instead of
        /// returning a stream.
        /// </summary>
        Task<FlowServerResponse<bool?>> ExportPackage(TToken sitting, Guid applicationPackageFolderId, Action<Stream> streamIoOperation);
        /// <summary>
        /// Import takes no package identifier; the content arrives through an asynchronous callback
        /// over a Stream, and createNewPackage chooses whether a new package is created, matching
        /// the CREATE_NEW_PACKAGE query key.
        /// </summary>
        Task<FlowServerResponse<bool?>> ImportPackage(TToken sitting, Func<Stream, ValueTask> actionStream, bool createNewPackage);
        Task<FlowServerResponse<bool?>> SetPackageLockStatus(TToken sitting, Guid folderIdentifier, SharedApplicationPackageLockDetails lockDetails);
        Task<FlowServerResponse<IEnumerable<SharedApplicationPackageConnector>>> GetApplicationPackageConnectors(TToken sittingKey, Guid applicationPackageId);
        Task<FlowServerResponse<SharedApplicationPackageUserDetails>> GetApplicationPackageUserDetails(TToken sittingKey, string userLogin);
        Task<FlowServerResponse<bool?>> SaveApplicationPackageUserDetails(TToken sittingKey, SharedApplicationPackageUserDetails packageUserDetails);
        Task<FlowServerResponse<IEnumerable<SharedApplicationPackageRoleTrees>>> GetApplicationPackageRoleTrees(TToken sittingKey);
        Task<FlowServerResponse<SharedApplicationPackageCustomProperty>> GetApplicationPackageProperties(TToken sittingKey, Guid applicationPackageId);
        /// <summary>
        /// From here on the sitting token comes after the other arguments, unlike the methods
        /// above, so positional calls must follow each method's own order.
        /// </summary>
        Task<FlowServerResponse<bool?>> MenuIsApplicationPackage(Guid menuId, TToken sittingKey);
        Task<FlowServerResponse<SharedApplicationPackageBasic>> GetApplicationPackageBasicCollectionById(Guid appPackId, TToken sitting);
        Task<FlowServerResponse<bool?>> SaveApplicationPackageFolder(SharedApplicationPackageFolder applicationPackageFolder, TToken sittingKey);
        Task<FlowServerResponse<List<SharedApplicationPackageFolder>>> GetApplicationPackageFolders(TToken sittingKey);
        Task<FlowServerResponse<SharedApplicationPackageConfiguration>> GetApplicationPackageByFolderId(Guid targetFolderId, TToken sittingKey);
    }
}
