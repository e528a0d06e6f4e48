/*
 * Declares the asynchronous contract an admin client uses for application packages. It covers
 * exposing package and folder lists, reading and saving per-package role groups, connectors,
 * portal tabs, custom properties, lock status and user details, and moving whole packages in and
 * out as streams.
 */
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Portal.Models;

namespace ElbeRix.Flow.Client.Admin.Interfaces
{
    public interface IApplicationPackageConfigurationSession
    {
        /// <summary>
        /// Typed as List, so callers can add or remove entries through this property, unlike the
        /// folder sequence below.
        /// </summary>
        List<SharedApplicationPackageBasic> ApplicationPackageBasicConfigurations { get; }

        IEnumerable<SharedApplicationPackageFolder> ApplicationPackageFolders { get; }

        IFlowSession FlowSession { get; }

        Task<bool> SaveConfiguration(SharedApplicationPackageBasic applicationPackageConfiguration);
        Task ReloadApplicationPackageFolders();
        Task ReloadApplicationPackageConfigurations(bool silent);
        /// <summary>
        /// Deletion and most save methods return bool?, so callers must handle null apart from true
        /// and false; the interface itself does not say what null signals.
        /// </summary>
        Task<bool?> DeleteConfiguration(Guid applicationPackageIdentifier);
        Task<SharedApplicationPackageConfiguration> GetApplicationPackageConfiguration(Guid applicationPackageIdentifier);
        Task<bool?> SaveApplicationPackageRoleGroups(Guid applicationPackageIdentifier, List<SharedRoleTree> roleGroups);
        Task<bool?> SaveApplicationPackageConnectors(Guid applicationPackageIdentifier, List<SharedApplicationPackageConnector> connectors);
        Task<bool?> SaveApplicationPackagePortalTabs(Guid applicationPackageIdentifier, List<Guid> portalTabsCodes);
        Task<IEnumerable<TabBaseViewModel>> GetPortalTabs(bool silent);
        /// <summary>
        /// Package data is handed to a synchronous Action&lt;Stream&gt; callback instead of being
        /// returned.
        /// </summary>
        Task<bool?> ExportPackage(Guid applicationPackageFolderId, Action<Stream> applicationPackageStream);
        /// <summary>
        /// The caller supplies an asynchronous callback that receives a Stream; no package or
        /// folder identifier is passed, only the createNewPackage flag.
        /// </summary>
        Task<bool?> ImportPackage(Func<Stream, ValueTask> funcStream, bool createNewPackage);
        Task<bool?> SaveApplicationPackageProperties(Guid applicationPackageIdentifier, List<SharedCustomProperty> properties);
        Task<IEnumerable<SharedApplicationPackageConnector>> GetApplicationPackageConnectors(Guid applicationPackageId);
        /// <summary>
        /// User details are looked up by login string rather than by a Guid.
        /// </summary>
        Task<SharedApplicationPackageUserDetails> GetApplicationPackageUserDetails(string userLogin);
        Task<bool?> SaveApplicationPackageUserDetails(SharedApplicationPackageUserDetails packageUserDetails);
        Task<IEnumerable<SharedApplicationPackageRoleTrees>> GetApplicationPackageRoleTrees();
        Task<SharedApplicationPackageCustomProperty> GetApplicationPackageProperties(Guid applicationPackageId);
        /// <summary>
        /// Looks up by folder identifier, whereas GetApplicationPackageConfiguration takes a
        /// package identifier.
        /// </summary>
        Task<SharedApplicationPackageConfiguration> GetApplicationPackageByFolderId(Guid targetFolderId);
        Task<SharedApplicationPackageBasic> GetApplicationPackageBasicById(Guid appPackId);
        Task<bool?> SetApplicationPackageLockStatus(Guid applicationPackageIdentifier, SharedApplicationPackageLockDetails sharedApplicationPackageLockDetails);
        Task<bool?> MenuIsApplicationPackage(Guid menuId);
        Task<bool?> SaveApplicationPackageFolder(SharedApplicationPackageFolder appPackFolder);
        Task<List<SharedDesignerConnector>> GetConnectors(bool silent);
        Task<List<SharedConnectorSpecies>> GetConnectorSpecies(bool silent);
    }
}
