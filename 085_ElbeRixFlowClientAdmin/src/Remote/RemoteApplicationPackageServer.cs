/*
 * Client-side implementation of the application package server contract, forwarding each call to a
 * remote endpoint through the channel and serializer handed to the base class. Every method
 * follows one shape: it builds a string dictionary of named parameters, always including the
 * sitting key, converts Guid values with ToShortGuid, and passes an endpoint name plus those
 * parameters to a base helper. Get is used for reads and PostSerialized for calls that carry an
 * object, which goes out as the serialized request body. Export and import are the exceptions,
 * moving raw package data as streams instead of serialized objects. The class declares no fields
 * of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Client.Admin.Remote;

/// <summary>
/// Remote Application Package Server
/// </summary>
/// <seealso cref="ElbeRix.Flow.Client.Remote.RemoteBase" />
/// <seealso cref="ElbeRix.Flow.Communication.Interfaces.IApplicationPackageServer{T}" />
public class RemoteApplicationPackageServer
  : RemoteBase
  , IApplicationPackageServer<Guid>
{
  /// <summary>
  /// Initializes a new instance of the <see cref="RemoteApplicationPackageServer"/> class.
  /// </summary>
  /// <param name="channel">The channel.</param>
  /// <param name="serializer">The serializer.</param>
  public RemoteApplicationPackageServer (
    IRemoteChannel channel,
    ISerializer serializer)
    : base (channel,
      serializer,
      new NullDiagnosticConfiguration())
  {
  }

  /// <summary>
  /// Gets the application package basic collection.
  /// </summary>
  /// <param name="sitting">The sitting.</param>
  /// <returns>Application package basic collection response.</returns>
  public Task<FlowServerResponse<List<SharedApplicationPackageBasic>>> GetApplicationPackageBasicCollection(Guid sitting)
  {
    // Only the sitting key is sent, so nothing narrows the returned list beyond the sitting.
    var parameters = new Dictionary<string, string>
    {
      { "SITTING_KEY", sitting.ToShortGuid() }
    };

    // The generic argument fixes the type the base helper deserializes the reply into, here a list
    // of package basics.
    return Get<List<SharedApplicationPackageBasic>>("ApplicationPackageGetBasicCollection",
                                                    parameters);
  }

  /// <inheritdoc />
  public Task<FlowServerResponse<bool?>> SaveApplicationPackageBasic (Guid sitting, SharedApplicationPackageBasic sharedApplicationPackageBasic)
  {
    var parameters = new Dictionary<string, string>
    {
      { "SITTING_KEY", sitting.ToShortGuid() }
    };

    // Identifiers travel in the parameter dictionary while the package object itself is serialized
    // into the body.
    return PostSerialized<bool?>("ApplicationPackageSaveBasic",
                                 parameters,
                                 sharedApplicationPackageBasic);
  }

  /// <summary>
  /// Removal goes through Get rather than a post, so the package is identified solely by the two
  /// parameters and no body is sent.
  /// </summary>
  public Task<FlowServerResponse<bool?>> RemoveApplicationPackage(Guid sitting,
                                                             Guid applicationPackageIdentifier)
  {
    var parameters = new Dictionary<string, string>
    {
      { "SITTING_KEY", sitting.ToShortGuid() },
      { "APPLICATION_PACKAGE_IDENTITY", applicationPackageIdentifier.ToShortGuid() }
    };

    return Get<bool?>("ApplicationPackageRemove",
                      parameters);
  }

  /// <inheritdoc />
  public Task<FlowServerResponse<SharedApplicationPackageConfiguration>> GetApplicationPackageConfiguration(Guid sitting, Guid applicationPackageIdentifier)
  {
    var parameters = new Dictionary<string, string>
    {
      { "SITTING_KEY", sitting.ToShortGuid() },
      { "APPLICATION_PACKAGE_IDENTITY", applicationPackageIdentifier.ToShortGuid() }
    };

    return Get<SharedApplicationPackageConfiguration>("ApplicationPackageGetConfiguration", parameters);
  }

  /// <inheritdoc />
  public Task<FlowServerResponse<bool?>> SaveApplicationPackageRoleGroups(Guid sitting,
                                                         Guid applicationPackageIdentifier,
                                                         List<SharedRoleTree> roleGroups)
  {
    // Uses the same sitting and package key pair as the other per-package calls.
    var parameters = new Dictionary<string, string>
    {
      { "SITTING_KEY", sitting.ToShortGuid() },
      { "APPLICATION_PACKAGE_IDENTITY", applicationPackageIdentifier.ToShortGuid() }
    };

    // The role list is serialized whole with nothing filtered or merged here, so the list passed
    // in is exactly what goes out.
    return PostSerialized<bool?>("ApplicationPackageSaveRoleGroups", parameters, roleGroups);
  }

  /// <inheritdoc />
  public Task<FlowServerResponse<bool?>> SaveApplicationPackageProperties(Guid sitting,
                                                          Guid applicationPackageIdentifier,
                                                          List<SharedCustomProperty> properties)
  {
    var parameters = new Dictionary<string, string>
    {
      { "SITTING_KEY", sitting.ToShortGuid() },
      { "APPLICATION_PACKAGE_IDENTITY", applicationPackageIdentifier.ToShortGuid() }
    };

    return PostSerialized<bool?>("ApplicationPackageSaveProperties", parameters, properties);
  }

  /// <inheritdoc />
  public Task<FlowServerResponse<bool?>> SaveApplicationPackagePortalTabs(Guid sitting,
                                                        Guid applicationPackageIdentifier,
                                                        List<Guid> portalTabsCodes)
  {
    // Only the identifiers in the dictionary get the short-Guid form; the tab codes in the body
    // are serialized as ordinary Guids.
    var parameters = new Dictionary<string, string>
    {
      { "SITTING_KEY", sitting.ToShortGuid() },
      { "APPLICATION_PACKAGE_IDENTITY", applicationPackageIdentifier.ToShortGuid() }
    };

    return PostSerialized<bool?>("ApplicationPackageSavePortalTabs", parameters, portalTabsCodes);
  }

  /// <inheritdoc />
  public Task<FlowServerResponse<bool?>> SaveApplicationPackageConnectors(Guid sitting,
                                                             Guid applicationPackageIdentifier,
                                                             List<SharedApplicationPackageConnector> connectors)
  {
    var parameters = new Dictionary<string, string>
    {
      { "SITTING_KEY", sitting.ToShortGuid() },
      { "APPLICATION_PACKAGE_IDENTITY", applicationPackageIdentifier.ToShortGuid() }
    };

    return PostSerialized<bool?>("ApplicationPackageSaveConnectors", parameters, connectors);
  }

  /// <summary>
  /// Get portal Tabs
  /// </summary>
  /// <returns></returns>
  public Task<FlowServerResponse<IEnumerable<TabBaseViewModel>>> GetPortalTabs(Guid sitting)
  {
    // Portal tabs are requested by sitting key alone, with no package identifier.
    var parameters = new Dictionary<string, string>
    {
      { "SITTING_KEY", sitting.ToShortGuid() }
    };

    return Get<IEnumerable<TabBaseViewModel>>("ApplicationPackageGetPortalTabs", parameters);
  }

  /// <summary>
  /// Export reads the channel reply directly instead of using a base helper, because a successful
  /// body is raw package data rather than a serialized response.
  /// </summary>
  public async Task<FlowServerResponse<bool?>> ExportPackage(Guid sitting,
                                                       Guid applicationPackageFolderId,
                                                       Action<Stream> streamIoOperation)
  {
    // The folder goes under KEY_APPLICATION_PACKAGE_FOLDER_IDENTITY, a different key from the
    // APPLICATION_PACKAGE_IDENTITY used by the other package calls.
    var parameters = new Dictionary<string, string>
    {
      { "SITTING_KEY", sitting.ToShortGuid() },
      { "KEY_APPLICATION_PACKAGE_FOLDER_IDENTITY", applicationPackageFolderId.ToShortGuid() }
    };

    // The using declaration disposes the reply as soon as the method returns, so the callback must
    // finish reading ResponseBody before it returns and must not keep the stream for later.
    using var remoteReply = await RemoteChannel.Get("ApplicationPackageExport", parameters);

    // On a flagged failure the body holds a serialized response instead of package data, so it is
    // deserialized and returned as is, carrying whatever result the server put in it.
    if (remoteReply.FailureInResponseBody)
    {
      return DeserializeResponse<FlowServerResponse<bool?>>(remoteReply);
    }

    // An empty body is treated as an invalid package and the callback is never invoked.
    if (remoteReply.ResponseBody.Length == 0)
    {
      // Relies on an implicit conversion from bool to FlowServerResponse<bool?> to build the
      // result.
      return false; //invalid package
    }

    // The callback is a synchronous Action, so it runs to completion while the reply is still
    // undisposed.
    streamIoOperation(remoteReply.ResponseBody);
    return true;
  }

  /// <summary>
  /// Import the package packet.
  /// </summary>
  /// <param name="sitting">Sitting key to identify the sitting of the beneficiary</param>
  /// <param name="funcStream">Func to apply the stream </param>
  /// <param name="createNewPackage">Whether to create a new package</param>
  /// <returns>A FlowServerResponse of bool</returns>
    public async Task<FlowServerResponse<bool?>> ImportPackage(Guid sitting, Func<Stream, ValueTask> funcStream, 
      bool createNewPackage)
    {
      // CREATE_NEW_PACKAGE carries bool.ToString(), so the server receives "True" or "False".
      var parameters = new Dictionary<string, string>
      {
        { "SITTING_KEY", sitting.ToShortGuid() },
        { "CREATE_NEW_PACKAGE", createNewPackage.ToString() }
      };

      // PostAsync is given funcStream instead of an object, so the caller writes the package bytes
      // into the request itself and the ValueTask it returns is awaited by the helper.
      return await PostAsync<bool?>("ApplicationPackageImport", parameters, funcStream);
    }

    /// <summary>
    /// Gets the connectors.
    /// </summary>
    /// <param name="sittingKey">The sitting key.</param>
    /// <param name="applicationPackageId">Id of the application package</param>
    /// <returns>Collection of connectors</returns>
    public Task<FlowServerResponse<IEnumerable<SharedApplicationPackageConnector>>> GetApplicationPackageConnectors(Guid sittingKey, Guid applicationPackageId)
    {
      // The parameter is named sittingKey here but fills the same SITTING_KEY entry as sitting
      // does elsewhere.
      var parameters = new Dictionary<string, string>
      {
        { "SITTING_KEY", sittingKey.ToShortGuid() },
        { "APPLICATION_PACKAGE_IDENTITY", applicationPackageId.ToShortGuid() }
      };

      return Get<IEnumerable<SharedApplicationPackageConnector>>("ApplicationPackageGetConnectors", parameters);
    }

    /// <summary>
    /// The login goes under USER_NAME as a plain string with no short-Guid conversion; a null login
    /// puts a null value into the dictionary.
    /// </summary>
    public async Task<FlowServerResponse<SharedApplicationPackageUserDetails>> GetApplicationPackageUserDetails(
      Guid sittingKey, string userLogin)
    {
      var parameters = new Dictionary<string, string>
      {
        { "SITTING_KEY", sittingKey.ToShortGuid() },
        { "USER_NAME", userLogin }
      };

      return await Get<SharedApplicationPackageUserDetails>(
        "ApplicationPackageGetUserDetails",
        parameters);
    }

    public async Task<FlowServerResponse<bool?>> SaveApplicationPackageUserDetails(
      Guid sittingKey, SharedApplicationPackageUserDetails packageUserDetails)
    {
      // The user details object identifies its user in the body; only the sitting key travels as a
      // parameter.
      var parameters = new Dictionary<string, string>
      {
        { "SITTING_KEY", sittingKey.ToShortGuid() }
      };

      return await this.PostSerialized<bool?>("ApplicationPackageSaveUserDetails",
        parameters, packageUserDetails);
    }

    public async Task<FlowServerResponse<IEnumerable<SharedApplicationPackageRoleTrees>>> GetApplicationPackageRoleTrees(
      Guid sittingKey)
    {
      // Role trees are fetched per sitting, with no package identifier.
      var parameters = new Dictionary<string, string>
      {
        { "SITTING_KEY", sittingKey.ToShortGuid() }
      };

      return await Get<IEnumerable<SharedApplicationPackageRoleTrees>>(
        "ApplicationPackageGetRoleTrees", parameters);
    }

    /// <summary>
    /// The menu id comes first and the sitting key second, the reverse of most methods here; both
    /// are Guids, so swapped arguments still compile.
    /// </summary>
    public async Task<FlowServerResponse<bool?>> MenuIsApplicationPackage(Guid menuId, Guid sittingKey)
    {
      // The menu id is sent under MENU_CONFIG_ID and answers a yes or no question, returned as a
      // nullable bool.
      var parameters = new Dictionary<string, string>
      {
        { "SITTING_KEY", sittingKey.ToShortGuid() },
        { "MENU_CONFIG_ID", menuId.ToShortGuid()}
      };

      return await this.Get<bool?>("MenuIsApplicationPackage", parameters);
    }

    /// <summary>
    /// The result is one custom property object for the package, while
    /// SaveApplicationPackageProperties sends a list of SharedCustomProperty.
    /// </summary>
    public async Task<FlowServerResponse<SharedApplicationPackageCustomProperty>> GetApplicationPackageProperties(Guid sittingKey, Guid applicationPackageId)
    {
      var parameters = new Dictionary<string, string>()
      {
        { "SITTING_KEY", sittingKey.ToShortGuid() },
        { "APPLICATION_PACKAGE_IDENTITY", applicationPackageId.ToShortGuid() }
      };

      return await this.Get<SharedApplicationPackageCustomProperty>("ApplicationPackageGetCustomProperties", parameters);
    }

  /// <inheritdoc />
  public async Task<FlowServerResponse<SharedApplicationPackageBasic>> GetApplicationPackageBasicCollectionById(Guid appPackId, Guid sitting)
  {
    // appPackId is sent under CURRENT_FOLDER_IDENTIFIER, so the value must be a folder identifier;
    // note the sitting comes second in this signature.
    var parameters = new Dictionary<string, string>
    {
      { "SITTING_KEY", sitting.ToShortGuid() },
      { "CURRENT_FOLDER_IDENTIFIER", appPackId.ToShortGuid() }
    };

    // Despite the method name, a single package basic is returned, looked up by folder.
    return await this.Get<SharedApplicationPackageBasic>("ApplicationPackageGetBasicByFolderId",
      parameters);
  }

  /// <summary>
  /// Takes the folder first and the sitting key second, like the method above, and returns the full
  /// configuration rather than the basic record.
  /// </summary>
  public async Task<FlowServerResponse<SharedApplicationPackageConfiguration>>
    GetApplicationPackageByFolderId(Guid targetFolderId, Guid sittingKey)
  {
    var parameters = new Dictionary<string, string>
    {
      { "SITTING_KEY", sittingKey.ToShortGuid() },
      { "CURRENT_FOLDER_IDENTIFIER", targetFolderId.ToShortGuid() }
    };

    return await this.Get<SharedApplicationPackageConfiguration>("ApplicationPackageGetByFolderId",
      parameters);
  }

  public async Task<FlowServerResponse<bool?>> SetPackageLockStatus(Guid sitting,
    Guid folderIdentifier,
    SharedApplicationPackageLockDetails lockDetails)
  {
    // The folder identifier is placed under APPLICATION_PACKAGE_IDENTITY here, not under a folder
    // key as in the lookups above.
    var parameters = new Dictionary<string, string>
    {
      { "SITTING_KEY", sitting.ToShortGuid() },
      { "APPLICATION_PACKAGE_IDENTITY", folderIdentifier.ToShortGuid() }
    };

    // The lock details object is the serialized body and the result reports the outcome as a
    // nullable bool.
    return await this.PostSerialized<bool?>("ApplicationPackageSetLockStatus",
      parameters, lockDetails);
  }

  /// <summary>
  /// The folder object comes first and the sitting key second, the reverse of the save methods that
  /// take a sitting first.
  /// </summary>
  public async Task<FlowServerResponse<bool?>> SaveApplicationPackageFolder(SharedApplicationPackageFolder applicationPackageFolder, Guid sittingKey)
  {
    var parameters = new Dictionary<string, string>()
    {
      { "SITTING_KEY", sittingKey.ToShortGuid() }
    };

    return await PostSerialized<bool?>("ApplicationPackageSaveApplicationPackageFolder",
      parameters,
      applicationPackageFolder);
  }

  /// <summary>
  /// Returns every package folder known for the sitting as one list, with no paging parameters.
  /// </summary>
  public async Task<FlowServerResponse<List<SharedApplicationPackageFolder>>> GetApplicationPackageFolders(Guid sittingKey)
  {
    var parameters = new Dictionary<string, string>()
    {
      { "SITTING_KEY", sittingKey.ToShortGuid() }
    };

    return await Get<List<SharedApplicationPackageFolder>>("ApplicationPackageGetApplicationPackageFolders", parameters);
  }
}
