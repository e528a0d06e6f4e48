/*
 * Gives an admin client one session object for managing application packages on a remote server:
 * package records, folders, role groups, connectors, portal tabs, custom properties, user details
 * and lock state, plus export and import of packages as streams. Most methods wrap a single server
 * call in RootTimeMeasurement.MeasureAsync, route it through an ExceptionHandlerBus with the flow
 * session's SittingKey, and return what the bus yields, where null means no result. Two lists are
 * cached: package basics, refreshed by ReloadApplicationPackageConfigurations and after a
 * successful SaveConfiguration, and folders, refreshed by ReloadApplicationPackageFolders.
 * Connector lookups go to the workflow admin session instead, and BypassServer can swap the server
 * and its bus later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Admin.Interfaces;
using ElbeRix.Flow.Client.Admin.Remote;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Client.Admin
{
  public class ApplicationPackageConfigurationSession : IApplicationPackageConfigurationSession
  {
    /// <summary>
    /// Remote server proxy built from the session's channel and serializer; BypassServer can
    /// replace it.
    /// </summary>
    private IApplicationPackageServer<Guid> applicationPackageServer;

    /// <summary>
    /// Every call to the application package server in this class goes through this bus's
    /// TryCallAsync, so it must be rebuilt whenever the server changes.
    /// </summary>
    private ExceptionHandlerBus<IApplicationPackageServer<Guid>> serverBus;
    /// <summary>
    /// Null until ReloadApplicationPackageFolders first runs; the public getter hides that by
    /// returning an empty list.
    /// </summary>
    private IEnumerable<SharedApplicationPackageFolder> applicationPackageFolder;

    /// <summary>
    /// FlowSession has to be assigned first, because the server and bus below read its client,
    /// serializer and translations.
    /// </summary>
    public ApplicationPackageConfigurationSession( IFlowSession flowSession, ExceptionHandlerServerBusState exceptionHandlerServerServerBusState, IWorkflowAdminSession workflowAdminSession)
    {
      this.FlowSession = flowSession;
      // One remote channel is created per session and reused by all later calls.
      this.applicationPackageServer = new RemoteApplicationPackageServer(this.FlowSession.FlowClient.CreateRemoteChannel(), FlowSession.FlowClient.Serializer);
      this.serverBus = new ExceptionHandlerBus<IApplicationPackageServer<Guid>>(this.applicationPackageServer, this.FlowSession.Translations, exceptionHandlerServerServerBusState);
      this.WorkflowAdminSession = workflowAdminSession;
    }

    public IWorkflowAdminSession WorkflowAdminSession { get; private set; }

    public IFlowSession FlowSession { get; private set; }

    /// <summary>
    /// Stays null until ReloadApplicationPackageConfigurations runs; afterwards it is never null,
    /// only possibly empty.
    /// </summary>
    public List<SharedApplicationPackageBasic> ApplicationPackageBasicConfigurations { get; private set; }

    public IEnumerable<SharedApplicationPackageFolder> ApplicationPackageFolders
    {
      // ToList gives callers a fresh list on every read, so changing it does not touch the cached
      // folders.
      get { return this.applicationPackageFolder?.ToList() ?? new List<SharedApplicationPackageFolder>(); }
    }

    public async Task ReloadApplicationPackageFolders()
    {
      var list = await this.GetApplicationPackageFolders(); ;
      // A null result is stored as an empty list, so a failed load clears any folders loaded
      // before.
      this.applicationPackageFolder = list ?? new List<SharedApplicationPackageFolder>();
    }

    /// <summary>
    /// Returns true only when the server answers true; a null or false answer leaves the cached
    /// basics as they were.
    /// </summary>
    public async Task<bool> SaveConfiguration(SharedApplicationPackageBasic applicationPackageConfiguration)
    {
      var result = await RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.SaveApplicationPackageBasic(this.FlowSession.SittingKey, applicationPackageConfiguration),
        measurement, false));

      // The bus yields a nullable bool, so both null (call failed) and false count as not saved.
      var hasResult = result != null && result.Value;
      if (hasResult)
      {
        // Reloads non-silently so the cached basics show the saved change; the save result is
        // still returned whatever the reload yields.
        await this.ReloadApplicationPackageConfigurations(silent: false);
      }
      return hasResult;
    }

    /// <summary>
    /// The silent flag is forwarded to the bus unchanged; the cached list is replaced even when the
    /// call yields null.
    /// </summary>
    public async Task ReloadApplicationPackageConfigurations(bool silent)
    {
      var res = await RootTimeMeasurement.MeasureAsync(measurement =>
          serverBus.TryCallAsync(
            (s, measure) => s.GetApplicationPackageBasicCollection(FlowSession.SittingKey), measurement, silent));

      if (res != null)
      {
        foreach (var item in res)
        {
          // Copies the metadata values onto each item's own properties, so callers read
          // BackgroundColorIndex and ImageString directly instead of searching the metadata.
          item.BackgroundColorIndex = Convert.ToInt32(item.MetaData.GetMetaDataValue("BackgroundColorIndex"));
          item.ImageString = item.MetaData?.GetMetaDataValue("ImageString");
        }
      }

      // Example: a null response leaves an empty list, while three returned items give a
      // three-item list with their metadata already copied.
      this.ApplicationPackageBasicConfigurations = res?.ToList() ??new List<SharedApplicationPackageBasic>();
    }

    /// <summary>
    /// Does not refresh the cached basics; call ReloadApplicationPackageConfigurations afterwards
    /// to drop the removed package from them.
    /// </summary>
    public Task<bool?> DeleteConfiguration(Guid applicationPackageIdentifier)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.RemoveApplicationPackage(this.FlowSession.SittingKey, applicationPackageIdentifier),
        measurement,false));
    }

    public Task<SharedApplicationPackageConfiguration> GetApplicationPackageConfiguration(Guid applicationPackageIdentifier)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.GetApplicationPackageConfiguration(this.FlowSession.SittingKey, applicationPackageIdentifier), measurement,false));
    }

    public Task<bool?> SaveApplicationPackageRoleGroups(Guid applicationPackageIdentifier, List<SharedRoleTree> roleGroups)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.SaveApplicationPackageRoleGroups(this.FlowSession.SittingKey, applicationPackageIdentifier, roleGroups), measurement,false));
    }

    public Task<bool?> SaveApplicationPackageConnectors(Guid applicationPackageIdentifier, List<SharedApplicationPackageConnector> connectors)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.SaveApplicationPackageConnectors(this.FlowSession.SittingKey, applicationPackageIdentifier, connectors), measurement,false));
    }

    public Task<bool?> SaveApplicationPackagePortalTabs(Guid applicationPackageIdentifier, List<Guid> portalTabsCodes)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.SaveApplicationPackagePortalTabs(this.FlowSession.SittingKey, applicationPackageIdentifier, portalTabsCodes), measurement,false));
    }

    public Task<IEnumerable<TabBaseViewModel>> GetPortalTabs(bool silent)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.GetPortalTabs(this.FlowSession.SittingKey), measurement, silent));
    }

    /// <summary>
    /// The stream callback is passed straight to the server call, which decides when to invoke it
    /// with the exported package data.
    /// </summary>
    public Task<bool?> ExportPackage(Guid applicationPackageFolderId, Action<Stream> applicationPackageStream)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.ExportPackage(this.FlowSession.SittingKey, applicationPackageFolderId, applicationPackageStream), measurement, false));
    }

    /// <summary>
    /// The stream function and createNewPackage are forwarded unchanged; neither cached list is
    /// refreshed after an import.
    /// </summary>
    public Task<bool?> ImportPackage(Func<Stream, ValueTask> funcStream, bool createNewPackage)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.ImportPackage(this.FlowSession.SittingKey, funcStream, createNewPackage), measurement, false));
    }

    public Task<bool?> SaveApplicationPackageProperties(Guid applicationPackageIdentifier, List<SharedCustomProperty> properties)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.SaveApplicationPackageProperties(this.FlowSession.SittingKey, applicationPackageIdentifier, properties), measurement, false));
    }

    public Task<IEnumerable<SharedApplicationPackageConnector>> GetApplicationPackageConnectors(Guid applicationPackageId)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.GetApplicationPackageConnectors(this.FlowSession.SittingKey, applicationPackageId), measurement, false));
    }

    public Task<SharedApplicationPackageUserDetails> GetApplicationPackageUserDetails(string userLogin)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.GetApplicationPackageUserDetails(this.FlowSession.SittingKey, userLogin), measurement, false));
    }

    public Task<bool?> SaveApplicationPackageUserDetails(SharedApplicationPackageUserDetails packageUserDetails)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.SaveApplicationPackageUserDetails(this.FlowSession.SittingKey, packageUserDetails), measurement, false));
    }

    /// <summary>
    /// Calls the server's SetPackageLockStatus; the lock details object is passed as given.
    /// </summary>
    public Task<bool?> SetApplicationPackageLockStatus(Guid applicationPackageIdentifier, SharedApplicationPackageLockDetails sharedApplicationPackageLockDetails)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.SetPackageLockStatus(this.FlowSession.SittingKey, applicationPackageIdentifier, sharedApplicationPackageLockDetails), measurement, false));
    }

    public Task<IEnumerable<SharedApplicationPackageRoleTrees>> GetApplicationPackageRoleTrees()
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.GetApplicationPackageRoleTrees(this.FlowSession.SittingKey), measurement,false));
    }

    public Task<SharedApplicationPackageCustomProperty> GetApplicationPackageProperties(Guid applicationPackageId)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.GetApplicationPackageProperties(this.FlowSession.SittingKey, applicationPackageId), measurement,false));
    }

    public Task<SharedApplicationPackageConfiguration> GetApplicationPackageByFolderId(Guid targetFolderId)
    {
      // Unlike most calls here, this server method takes the identifier before the sitting key, so
      // the argument order must stay as written.
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.GetApplicationPackageByFolderId(targetFolderId, this.FlowSession.SittingKey), measurement,false));
    }

    public Task<SharedApplicationPackageBasic> GetApplicationPackageBasicById(Guid appPackId)
    {
      // Also identifier first, then sitting key; it maps to the server's
      // GetApplicationPackageBasicCollectionById.
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.GetApplicationPackageBasicCollectionById(appPackId, this.FlowSession.SittingKey), measurement, false));
    }

    public Task<bool?> MenuIsApplicationPackage(Guid menuId)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.MenuIsApplicationPackage(menuId, this.FlowSession.SittingKey), measurement, false));
    }

    #region ApplicationPackage

    /// <summary>
    /// Does not reload the cached folders; ReloadApplicationPackageFolders must be called to see
    /// the saved folder.
    /// </summary>
    public Task<bool?> SaveApplicationPackageFolder(SharedApplicationPackageFolder appPackFolder)
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.SaveApplicationPackageFolder(appPackFolder, this.FlowSession.SittingKey), measurement, false));
    }

    /// <summary>
    /// Used only by ReloadApplicationPackageFolders and always passes true as the silent argument.
    /// </summary>
    private Task<List<SharedApplicationPackageFolder>> GetApplicationPackageFolders()
    {
      return RootTimeMeasurement.MeasureAsync(measurement => this.serverBus.TryCallAsync(
        (s, measure) => s.GetApplicationPackageFolders(this.FlowSession.SittingKey), measurement,true));
    }

    #endregion

    #region ApplicationPackage Portal

    /// <summary>
    /// Delegates to the workflow admin session instead of the package server, and the silent
    /// argument is not forwarded.
    /// </summary>
    public Task<List<SharedDesignerConnector>> GetConnectors(bool silent)
    {
      return this.WorkflowAdminSession.GetConnectors();
    }

    public Task<List<SharedConnectorSpecies>> GetConnectorSpecies(bool silent)
    {
      return this.WorkflowAdminSession.GetConnectorSpecies();
    }

    #endregion

    /// <summary>
    /// Rebuilds the bus around the new server with the given bus state, since the old bus still
    /// holds the previous server; all later calls then reach the replacement.
    /// </summary>
    internal void BypassServer(IApplicationPackageServer<Guid> bypassServer, ExceptionHandlerServerBusState serverBusState)
    {
      this.applicationPackageServer = bypassServer;
      this.serverBus = new ExceptionHandlerBus<IApplicationPackageServer<Guid>>(this.applicationPackageServer, this.FlowSession.Translations,
                                                                                serverBusState);
    }
  }
}
