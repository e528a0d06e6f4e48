/*
 * Queues the handover of a workflow execution that was run on the client, so it can be sent to the
 * server later. The item keeps only identities and display texts. The full execution stays in the
 * local treasure store under ExecutionIdentity and is read back whenever it is needed. Execute
 * first uploads every treasure found in the execution's trinkets. If the server no longer knows
 * the process, it restarts the process and uploads again. It then hands the stored execution over,
 * attaching credentials when the step hands over to a machine. Pack and the public constructors
 * convert the item to and from its packed form.
 */
using Client.Glossary;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime.Queue.Packed;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.Runtime.Packed;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Queue
{
  public partial class HandoverQueueItem : QueueItem, ICanBePacked, ITypeConvertable
  {
    /// <summary>
    /// Backing fields for the overridden ProcessIdentity and Timestamp, set only in constructors.
    /// </summary>
    private readonly Guid processIdentity;
    private readonly DateTime timestamp;

    /// <summary>
    /// Async factory: reading the task name is asynchronous, so it is fetched before the private
    /// constructor runs.
    /// </summary>
    public static async Task<HandoverQueueItem> Create(DeliverableWorkflowExecution execution, bool alreadyTaken)
    {
      var multilanguageTaskName = await execution.GetMultilanguageTaskName();

      return new HandoverQueueItem(execution, alreadyTaken, multilanguageTaskName);
    }

    private HandoverQueueItem(DeliverableWorkflowExecution execution,
                              bool alreadyTaken,
                              SharedMultilanguageString multilanguageTaskName)
    {
      AlreadyTaken = alreadyTaken;
      // The item's time comes from the handover step instance, not from the moment it is queued.
      timestamp = execution.HandoverStepInstance.Timestamp;
      ExecutionGroupKey = execution.ExecutionGroupKey;
      processIdentity = execution.ProcessIdentity;
      ExecutionIdentity = execution.ExecutionIdentity;
      Title = execution.Title;
      MultilanguageTaskName = multilanguageTaskName;
      HandoverIdentity = execution.HandoverIdentity;
    }

    public override DateTime Timestamp => timestamp;

    public override SharedMultilanguageString Text => MultilanguageTaskName;

    /// <summary>
    /// Sent to the server as AlreadyStartedLocally and kept across packing.
    /// </summary>
    internal bool AlreadyTaken { get; set; }

    public Guid ExecutionIdentity { get; private set; }

    public Guid? ExecutionGroupKey { get; private set; }

    public Guid HandoverIdentity { get; private set; }

    public SharedMultilanguageString Title { get; private set; }

    internal SharedMultilanguageString MultilanguageTaskName { get; private set; }

    public override bool CanAskForHelp => true;

    /// <summary>
    /// Each help call reads the execution afresh from storage before passing it to the session.
    /// </summary>
    public override async Task<string> AskForHelp(RuntimeSession session,
                                                  string comment,
                                                  string errorMessage,
                                                  string instanceName,
                                                  string transactionName) =>
      await session.RequestHelp(await ReadExecution(session), comment, errorMessage, instanceName, transactionName);

    public override async Task DeleteHelp(RuntimeSession session) =>
      await session.DeleteHelp(await ReadExecution(session));

    public async Task<Guid> GetWorkflowIdentity(RuntimeSession session)
    {
      return (await ReadExecution(session)).WorkflowIdentity;
    }

    public override string PerformanceMeasurementKey => "HANDOVER_EXECUTION";

    /// <summary>
    /// Title is translated for languageCode, and the track info is built with status
    /// CreatedLocally, no login and no user name.
    /// </summary>
    public ParallelTrackInfo ToTrackInfo(string languageCode)
    {
      return new ParallelTrackInfo(Title.GetTranslationOrNull(languageCode),
                                   ParallelTrackInfo.ParallelTrackStatus.CreatedLocally,
                                   loginOrNull: null, userFullNameOrNull: null,
                                   executionIdentity: ExecutionIdentity);
    }

    /// <summary>
    /// The treasure is opened by ExecutionIdentity and disposed once unpacking completes. Unpacking
    /// needs its services on the context: the treasurer, the session as IWorkflowSupplier, and the
    /// packing kit.
    /// </summary>
    private async Task<DeliverableWorkflowExecution> ReadExecution(RuntimeSession session, ITreasurer treasurer)
    {
      using (var stream = await treasurer.OpenTreasure(new TreasureId(ExecutionIdentity)))
      {
        var reader = new StreamReader(stream);

        var unpackContext = session.PackingKit.CreatePackingContext();

        //Not only the ITreasurer should be in the pack context but also an instance of the ISQLitePlatform if it exists!
        unpackContext.Push(treasurer);
        unpackContext.PushIfNotNull(session.SessionContext.SQLitePlatform);
        unpackContext.Push<IWorkflowSupplier>(session);
        unpackContext.Push(session.PackingKit);

        return await unpackContext.ReadAndUnpackAsync<DeliverableWorkflowExecution>(reader);
      }
    }

    /// <summary>
    /// Overload that creates a treasurer for this execution and process before reading.
    /// </summary>
    private async Task<DeliverableWorkflowExecution> ReadExecution(RuntimeSession session)
    {
      return await ReadExecution(
        session,
        await session.StorageManager.CreateTreasurer(ExecutionIdentity, ProcessIdentity));
    }

    public override async Task Execute(RuntimeSession session,
                                       ServerErrorTranslationBus<IRuntimeServer<Guid>> bus,
                                       IPackingKit kit,
                                       TimeMeasurement measurement)
    {
      // The same treasurer is used to read the execution here and, later in ProcessAsync, to send
      // its stored form.
      var treasurer = await session.StorageManager.CreateTreasurer(ExecutionIdentity, ProcessIdentity);
      var execution = await ReadExecution(session, treasurer);
      var vault = await session.GetVault(execution.ExecutionIdentity, execution.ProcessIdentity);
      // All treasures referenced by the execution's trinkets are collected up front, so both
      // upload passes work on the same list.
      var treasures = await execution.Trinkets.AsTrinketEnumerable().SelectMany(t => t.FindTreasures()).ToListAsync();

      try
      {
        foreach (var treasure in treasures)
        {
          await session.UploadTreasureAndUpdateVault(
            treasure.Identity,
            execution.ProcessIdentity,
            vault,
            session.StorageManager.SuitcaseStorageCoordinator,
            false);
        }
      }
      catch (FlowClientUserMessageException e)
      {
        // Only a process-not-found failure is recovered here. Any other
        // FlowClientUserMessageException, and every other exception type, propagates.
        if (!e.IsProcessNotFoundServerFailure)
        {
          throw;
        }

        // Recovery: the process is recreated on the server by running a StartProcessQueueItem
        // inline through the bus.
        await bus.CallAsync<string>(async (server, measure) =>
                                      await RestartProcessAsync(session,
                                                                bus,
                                                                kit,
                                                                measurement,
                                                                execution.WorkflowVersion),
                                    measurement);

        // Every treasure is uploaded again, including any that succeeded before the failure, this
        // time with the last argument true.
        foreach (var treasure in treasures)
        {
          await session.UploadTreasureAndUpdateVault(
            treasure.Identity,
            execution.ProcessIdentity,
            vault,
            session.StorageManager.SuitcaseStorageCoordinator,
            true);
        }
      }

      var credentials = new List<SharedExternalCredential>();
      var connectorAuthInfo = new List<SharedConnectorAuthenticationInfo>();
      var handoverStep = execution.HandoverStepInstance.HandoverStep;
      // Credentials and connector authentication infos are only added when the step hands over to
      // a machine; otherwise both lists are sent empty.
      if (handoverStep.HandoverToMachine)
      {
        credentials.AddRange(session.FlowSession.ExternalCredentials);
        connectorAuthInfo.AddRange(AuthenticationInfos(session, execution.WorkflowIdentity));
      }

      // Reached only after an upload pass has finished without an exception escaping.
      await bus.CallAsync(async (server, measure) =>
                            await ProcessAsync(
                              session,
                              bus,
                              kit,
                              server,
                              measurement,
                              execution,
                              treasurer,
                              credentials,
                              connectorAuthInfo,
                              treasures,
                              vault),
                          measurement);
    }

    /// <summary>
    /// Sends the execution, as stored in its treasure, in one first call; the attachments were
    /// uploaded before, so treasures and vault are not used here.
    /// </summary>
    private async Task<FlowServerResponse<string>> ProcessAsync(RuntimeSession session,
                                                                ServerErrorTranslationBus<IRuntimeServer<Guid>> bus,
                                                                IPackingKit kit,
                                                                IRuntimeServer<Guid> server,
                                                                TimeMeasurement measurement,
                                                                DeliverableWorkflowExecution execution,
                                                                ITreasurer treasurer,
                                                                List<SharedExternalCredential> credentials,
                                                                List<SharedConnectorAuthenticationInfo> connectorAuthInfo,
                                                                List<Treasure> treasures,
                                                                LocalVault vault)
    {
      // The execution is sent as the string stored in its treasure, not re-packed from the object
      // read in Execute.
      return await server.HandoverExecutionAsync(session.SittingKey, execution.ProcessIdentity, null, true, new SharedHandover
      {
        DeliverableExecution = PackedContent<DeliverableWorkflowExecution>.Create(await treasurer.OpenTreasureAsString(new TreasureId(ExecutionIdentity))),
        AdditionalCredentials = credentials,
        ConnectorAuthenticationInfos = connectorAuthInfo,
        AlreadyStartedLocally = AlreadyTaken
      });
    }

    /// <summary>
    /// Starts the process with this item's ProcessIdentity and Text, the given workflow version and
    /// the current local time, then reports Okay. Failures surface only as exceptions from
    /// StartProcessQueueItem.Execute.
    /// </summary>
    private async Task<FlowServerVoidResponse> RestartProcessAsync(RuntimeSession session,
                                                                   ServerErrorTranslationBus<IRuntimeServer<Guid>> bus,
                                                                   IPackingKit kit,
                                                                   TimeMeasurement measurement,
                                                                   Guid workflowVersion)
    {
      await new StartProcessQueueItem(
          ProcessIdentity,
          workflowVersion,
          DateTime.Now,
          Text)
        .Execute(session, bus, kit, measurement);

      return FlowServerVoidResponse.Okay();
    }

    /// <summary>
    /// Lazy iterator yielding one entry per runtime authentication definition of the workflow whose
    /// connector instance has authentication info in the flow session. Definitions without such
    /// info are skipped. AddRange in Execute enumerates it at once.
    /// </summary>
    private IEnumerable<SharedConnectorAuthenticationInfo> AuthenticationInfos(RuntimeSession session,
                                                                               Guid workflowIdentity)
    {
      var authDefinitions = session.GetRunTimeAuthenticationDefinitions(workflowIdentity);
      foreach (var sharedClientAuthenticationDefinition in authDefinitions)
      {
        var authenticationInfoOrNull =
          session.FlowSession.GetAuthenticationInfoOrNull(sharedClientAuthenticationDefinition.ConnectorInstanceName);
        if (authenticationInfoOrNull != null)
        {
          yield return authenticationInfoOrNull;
        }
      }
    }

    /// <summary>
    /// Only identities, texts, the last error and AlreadyTaken are packed; the timestamp and the
    /// execution object are not. A missing ExecutionGroupKey is packed as null.
    /// </summary>
    public PackingContainer Pack(PackingContext packingContext)
    {
      return new PackedHandoverQueueItem
      {
        LastError = LastError,
        AlreadyTaken = AlreadyTaken,
        ExecutionGroupKey = ExecutionGroupKey.HasValue ? (PackedString)ExecutionGroupKey.Value : null,
        ExecutionIdentity = ExecutionIdentity,
        ProcessIdentity = ProcessIdentity,
        HandoverIdentity = HandoverIdentity,
        Title = Title,
        MultilanguageTaskName = MultilanguageTaskName
      };
    }

    public HandoverQueueItem(PackedHandoverQueueItem packed, PackingContext context)
    {
      // A packed item without an ExecutionIdentity must carry the execution itself. The execution
      // is unpacked with a treasurer created for its identities, and all fields are then taken
      // from it.
      if (packed.ExecutionIdentity == null || string.IsNullOrEmpty(packed.ExecutionIdentity))
      {
        var packedDeliverable = (PackedDeliverableWorkflowExecution)packed.Execution;
        // Constructors cannot await, so Task.Run with GetResult blocks until the async call
        // finishes; the awaits then run on the thread pool rather than the caller's context.
        var treasurer = Task.Run(async () =>
          await context.Peek<RuntimeSession>().StorageManager
                       .CreateTreasurer(
                         packedDeliverable.ExecutionIdentity,
                         packedDeliverable.ProcessIdentity)).GetAwaiter().GetResult();
        var execution = packed.Execution.Unpack<DeliverableWorkflowExecution, ITreasurer>(context, treasurer);

        ExecutionGroupKey = execution.ExecutionGroupKey;
        ExecutionIdentity = execution.ExecutionIdentity;
        HandoverIdentity = execution.HandoverIdentity;
        processIdentity = execution.ProcessIdentity;
        Title = execution.Title;
        MultilanguageTaskName = Task.Run(async () => await execution.GetMultilanguageTaskName()).GetAwaiter()
                                    .GetResult();
      }
      else
      {
        ExecutionGroupKey = packed.ExecutionGroupKey;
        ExecutionIdentity = packed.ExecutionIdentity;
        processIdentity = packed.ProcessIdentity;
        HandoverIdentity = packed.HandoverIdentity;
        Title = packed.Title;
        MultilanguageTaskName = packed.MultilanguageTaskName;
      }

      // The timestamp is never packed, so every unpacked item reports DateTime.MinValue.
      timestamp = DateTime.MinValue;
      LastError = packed.LastError;
      AlreadyTaken = packed.AlreadyTaken;
    }

    /// <summary>
    /// Sets every field directly, including the timestamp, without reading storage.
    /// </summary>
    public HandoverQueueItem(string lastError,
                             bool alreadyTaken,
                             Guid? executionGroupKey,
                             Guid executionIdentity,
                             Guid processIdentity,
                             Guid handoverIdentity,
                             SharedMultilanguageString title,
                             SharedMultilanguageString multilanguageTaskName,
                             DateTime timestamp)
    {
      LastError = lastError;
      AlreadyTaken = alreadyTaken;
      ExecutionGroupKey = executionGroupKey;
      ExecutionIdentity = executionIdentity;
      this.processIdentity = processIdentity;
      HandoverIdentity = handoverIdentity;
      Title = title;
      MultilanguageTaskName = multilanguageTaskName;
      this.timestamp = timestamp;
    }

    /// <summary>
    /// Items whose task name is null are hidden from the overview.
    /// </summary>
    public override bool ShowInOverview => MultilanguageTaskName != null;

    public override Guid ProcessIdentity => processIdentity;

    public override Guid GetHandoverId() => HandoverIdentity;
  }
}
