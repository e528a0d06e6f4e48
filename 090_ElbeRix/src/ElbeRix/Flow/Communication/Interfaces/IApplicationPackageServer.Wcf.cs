using System;
using System.Collections.Generic;
using System.ServiceModel;
using Elberix.Flow.Communication.DC.ApplicationPackageConfiguration;
using Elberix.Flow.Communication.DC.Administration;
using Elberix.Flow.Communication.DC;
using Elberix.Flow.Communication.DC.WorkflowAdministration;
using System.IO;
using Elberix.Flow.Communication.DC.Portal.Models;

namespace Elberix.Flow.Communication.Interfaces
{
    /// <summary>
    /// Application package related services.
    /// </summary>
    /// <typeparam name="TToken"></typeparam>
    public interface IApplicationPackageServer<TToken> : IFlowServerGateway
    {
        /// <summary>
        /// Gets all application package basic objects.
        /// </summary>
        /// <param name="sitting"></param>
        /// <returns></returns>
        FlowServerResponse<List<SharedApplicationPackageBasic>> GetApplicationPackageBasicCollection(TToken sitting);

        /// <summary>
        /// Saves the application package basic.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="sharedApplicationPackageBasic"></param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveApplicationPackageBasic(TToken sitting, SharedApplicationPackageBasic sharedApplicationPackageBasic);

        /// <summary>
        /// Removes a the application package.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="applicationPackageIdentifier">The application package identifier.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> RemoveApplicationPackage(TToken sitting, Guid applicationPackageIdentifier);

        /// <summary>
        /// Gets the application package configuration.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="applicationPackageIdentifier">The application package identifier.</param>
        /// <returns></returns>
        FlowServerResponse<SharedApplicationPackageConfiguration> GetApplicationPackageConfiguration(TToken sitting, Guid applicationPackageIdentifier);

        /// <summary>
        /// Saves the application package connectors.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="applicationPackageIdentifier">The application package identifier.</param>
        /// <param name="connectors">The connectors.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveApplicationPackageConnectors(TToken sitting, Guid applicationPackageIdentifier, List<SharedApplicationPackageConnector> connectors);

        /// <summary>
        /// Saves the application package role groups.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="applicationPackageIdentifier">The application package identifier.</param>
        /// <param name="roleGroups">The role groups.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveApplicationPackageRoleGroups(TToken sitting, Guid applicationPackageIdentifier, List<SharedRoleTree> roleGroups);

        /// <summary>
        /// Saves the application package properties.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="applicationPackageIdentifier">The application package identifier.</param>
        /// <param name="properties">The properties.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveApplicationPackageProperties(TToken sitting, Guid applicationPackageIdentifier, List<SharedCustomProperty> properties);

        /// <summary>
        /// Saves the application package portal tabs.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="applicationPackageIdentifier">The application package identifier.</param>
        /// <param name="portalTabsCodes">The portal tabs.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveApplicationPackagePortalTabs(TToken sitting, Guid applicationPackageIdentifier, List<Guid> portalTabsCodes);

        /// <summary>
        /// Gets the portal tabs (process ids).
        /// </summary>
        /// <param name="sitting"></param>
        FlowServerResponse<IEnumerable<TabBaseViewModel>> GetPortalTabs(TToken sitting);

        /// <summary>
        /// Export package.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="applicationPackageFolderId"></param>
        /// <param name="streamIoOperation"></param>
        FlowServerResponse<bool?> ExportPackage(TToken sitting, Guid applicationPackageFolderId, Action<System.IO.Stream> streamIoOperation);

        /// <summary>
        /// Import package.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="actionStream"></param>
        /// <param name="createNewPackage"></param>
        FlowServerResponse<bool?> ImportPackage(TToken sitting, Action<System.IO.Stream> actionStream, bool createNewPackage);

        /// <summary>
        /// Set package lock status.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="lockDetails">Lock details about package.</param>
        FlowServerResponse<bool?> SetPackageLockStatus(TToken sitting, Guid folderIdentifier, SharedApplicationPackageLockDetails lockDetails);

        /// <summary>
        /// Gets applications package connectors.
        /// </summary>
        /// <param name="sittingKey"></param>
        /// <param name="applicationPackageId"></param>
        /// <returns></returns>
        FlowServerResponse<IEnumerable<SharedApplicationPackageConnector>> GetApplicationPackageConnectors(TToken sittingKey, Guid applicationPackageId);



        /// <summary>
        /// Gets the application package user details.
        /// </summary>
        /// <param name="sittingKey"></param>
        /// <param name="userLogin"></param>
        /// <returns></returns>
        FlowServerResponse<SharedApplicationPackageUserDetails> GetApplicationPackageUserDetails(TToken sittingKey, string userLogin);

        /// <summary>
        /// Saves the application package user details.
        /// </summary>
        /// <param name="sittingKey"></param>
        /// <param name="packageUserDetails">Package user details.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveApplicationPackageUserDetails(TToken sittingKey, SharedApplicationPackageUserDetails packageUserDetails);



        /// <summary>
        /// Gets application package role trees.
        /// </summary>
        /// <param name="sittingKey"></param>
        /// <returns></returns>
        FlowServerResponse<IEnumerable<SharedApplicationPackageRoleTrees>> GetApplicationPackageRoleTrees(TToken sittingKey);

        /// <summary>
        /// Gets the application package properties.
        /// </summary>
        /// <param name="sittingKey"></param>
        /// <returns></returns>
        FlowServerResponse<SharedApplicationPackageCustomProperty> GetApplicationPackageProperties(TToken sittingKey, Guid applicationPackageId);

        /// <summary>
        /// Used when running preload event. 
        /// </summary>
        /// <param name="menuId"></param>
        /// <param name="sittingKey"></param>
        /// <returns></returns>
        FlowServerResponse<bool?> MenuIsApplicationPackage(Guid menuId, TToken sittingKey);

        /// <summary>
        /// Gets application package by id.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="appPackId"></param>
        /// <returns></returns>
        FlowServerResponse<SharedApplicationPackageBasic> GetApplicationPackageBasicCollectionById(Guid appPackId, TToken sitting);

        /// <summary>
        /// Save application package menu.
        /// </summary>
        /// <param name="applicationPackageFolder"></param>
        /// <param name="sittingKey"></param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveApplicationPackageFolder(SharedApplicationPackageFolder applicationPackageFolder, TToken sittingKey);

        /// <summary>
        /// Gets application package folders.
        /// </summary>
        /// <param name="sittingKey"></param>
        /// <returns></returns>
        FlowServerResponse<List<SharedApplicationPackageFolder>> GetApplicationPackageFolders(TToken sittingKey);

        /// <summary>
        /// Gets application package by folder identifier.
        /// </summary>
        /// <param name="targetFolderId"></param>
        /// <param name="sittingKey"></param>
        /// <returns></returns>
        FlowServerResponse<SharedApplicationPackageConfiguration> GetApplicationPackageByFolderId(Guid targetFolderId, TToken sittingKey);
    }
}
