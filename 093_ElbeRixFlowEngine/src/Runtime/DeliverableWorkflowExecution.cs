/*
 * Captures an execution at a handover: its identities, trail of step instances, trinkets, public
 * properties, title and roles. It can resume as a user or a machine execution. Serialization has
 * two symmetric paths, `Pack` with the packed constructor and `WriteToJson` with `Create`, and
 * each writes and restores the same fields. Both restoring paths fetch the `Workflow` for
 * `WorkflowVersion` from an `IWorkflowSupplier` peeked from the packing context before they unpack
 * the trail, because step instances are read against that workflow. Trinkets and public properties
 * are written by reading each listed name, so any trinket space, such as a chained one, comes back
 * flattened into a `TrinketDictionary` that holds the visible values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Packed;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>
    /// A workflow execution that serves as a container to distribute execution among execution participants.
    /// </summary>
    public class DeliverableWorkflowExecution : ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Ordered trail whose first entry supplies `Workflow` and whose last entry is read as the
        /// handover step.
        /// </summary>
        private readonly WorkflowStepInstance[] trail;
        private readonly string[] roles;

        /// <summary>
        /// `trail` and `roles` are copied with `ToArray`, so later changes to the passed sequences
        /// do not reach this object; a null sequence makes `ToArray` throw.
        /// </summary>
        public DeliverableWorkflowExecution(
            Guid handoverIdentity,
            Guid? previousHandoverIdentity,
            Guid executionIdentity,
            Guid processIdentity,
            Guid workflowVersion,
            Guid workflowIdentity,
            ITrinketSpace trinkets,
            IEnumerable<WorkflowStepInstance> trail,
            string peggedUser,
            IEnumerable<string> roles,
            ParallelExecutionStack parallelExecutionStack,
            ITrinketSpace publicProperties)
        {
            this.trail = trail.ToArray();
            Trinkets = trinkets;
            HandoverIdentity = handoverIdentity;
            PreviousHandoverIdentityOrNull = previousHandoverIdentity;
            ExecutionIdentity = executionIdentity;
            WorkflowIdentity = workflowIdentity;
            ProcessIdentity = processIdentity;
            WorkflowVersion = workflowVersion;
            PeggedUser = peggedUser;
            ParallelExecutionStack = parallelExecutionStack;
            PublicProperties = publicProperties;
            this.roles = roles.ToArray();
        }

        public Task<UserWorkflowExecution> ContinueUserExecution(ICanCreateExecutionContexts contextCreator, IWorkflowSupplier workflowSupplier)
        {
            // Context creation is left entirely to `UserWorkflowExecution.Create`, unlike the
            // machine path below.
            return UserWorkflowExecution.Create(this, contextCreator, workflowSupplier);
        }

        public async Task<MachineWorkflowExecution> ContinueMachineExecution(
            ICanCreateExecutionContexts contextCreator,
            IWorkflowSupplier workflowSupplier,
            IExecutionNeighborhood neighborhood)
        {
            // The execution context has to exist before the machine execution, and it is built
            // from this execution's version, execution and process identities.
            IExecutionContext executionContext = await contextCreator.CreateExecutionContext(
                WorkflowVersion,
                ExecutionIdentity,
                ProcessIdentity,
                workflowSupplier);

            return await MachineWorkflowExecution.Create(this, executionContext, neighborhood);
        }

        public Guid WorkflowVersion { get; }

        public Guid WorkflowIdentity { get; }

        public Guid ExecutionIdentity { get; }

        public Guid ProcessIdentity { get; }

        public Guid HandoverIdentity { get; }

        public Guid? PreviousHandoverIdentityOrNull { get; }

        public ITrinketSpace PublicProperties { get; }

        public string PeggedUser { get; }

        public SharedMultilanguageString Title { get; set; }

        public ITrinketSpace Trinkets { get; set; }

        public ParallelExecutionStack ParallelExecutionStack { get; }

        /// <summary>
        /// Null when the parallel stack is empty, otherwise the identity of its current level.
        /// </summary>
        public Guid? ExecutionGroupKey => ParallelExecutionStack.Any ? ParallelExecutionStack.CurrentLevelIdentity : null;

        public IEnumerable<WorkflowStepInstance> Trail => trail;

        /// <summary>
        /// Assumes the trail is non-empty, since `Last` throws on an empty sequence.
        /// </summary>
        public HandoverStepInstance HandoverStepInstance => Trail.Last().AsHandover();

        public IEnumerable<string> Roles => roles;

        /// <summary>
        /// Taken from the first trail entry's step, so an empty trail throws here too.
        /// </summary>
        public Workflow Workflow => Trail.First().Step.Workflow;

        /// <summary>
        /// Uses the first `EntryPointInstance` in the trail; `First` throws if there is none.
        /// </summary>
        public DateTime FindStartTime() => Trail.OfType<EntryPointInstance>().First().Timestamp;

        /// <summary>
        /// Placeholders in the task name are resolved against the current `Trinkets`, so the result
        /// follows later trinket changes.
        /// </summary>
        public ValueTask<SharedMultilanguageString> GetMultilanguageTaskName() =>
            HandoverStepInstance.HandoverStep.TaskName.ToResolvedMultiLanguageStringAsync(Trinkets);

        public ValueTask<SharedMultilanguageString> GetMultilanguagePushNotificationText() =>
            HandoverStepInstance.HandoverStep.GroupPushNotification.ToResolvedMultiLanguageStringAsync(Trinkets);

        /// <summary>
        /// The names are captured into arrays once so that each key list and the value list read
        /// from it line up index by index. `Pack` is synchronous, so the asynchronous reads are run
        /// through `BlockableTask.Run` and waited on with `GetAwaiter().GetResult()`. A null
        /// `Title` is packed as the empty localized template string, and an absent previous
        /// handover as null.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            string[] trinketNames = Trinkets.Names.ToArray();
            string[] propertyNames = PublicProperties.Names.ToArray();

            return new PackedDeliverableWorkflowExecution
            {
                PeggedUser = PeggedUser,
                ExecutionIdentity = ExecutionIdentity,
                ProcessIdentity = ProcessIdentity,
                WorkflowVersion = WorkflowVersion,
                WorkflowIdentity = WorkflowIdentity,
                HandoverIdentity = HandoverIdentity,
                ParallelExecutionStack = ParallelExecutionStack.Pack(packingContext),
                PreviousHandoverIdentity = PreviousHandoverIdentityOrNull.HasValue ? (PackedString)PreviousHandoverIdentityOrNull.Value : null,
                Trail = Trail.Cast<ICanBePacked>().PackMany(packingContext),
                Trinkets = trinketNames.PackDictionary(BlockableTask.Run(async () => await trinketNames.SelectAsyncValue(Trinkets.Read))
                    .GetAwaiter().GetResult()
                    .Cast<ICanBePacked>(), packingContext),
                PublicProperties = propertyNames.PackDictionary(BlockableTask.Run(async () => await propertyNames.SelectAsyncValue(PublicProperties.Read))
                    .GetAwaiter().GetResult()
                    .Cast<ICanBePacked>(), packingContext),
                Title = Title != null ? Title.ToLocalizedTemplateString().Pack(packingContext) : LocalizedTemplateString.Empty.Pack(packingContext),
                Roles = Roles.ToList()
            };
        }

        /// <summary>
        /// Writes the same fields as `Pack` under short property keys. Version tag 1 must match the
        /// `AssertVersionTag(1)` in `Create`, and the keys must match the ones `Create` reads.
        /// </summary>
        public async ValueTask WriteToJson(IJsonWriter writer, PackingContext context)
        {
            string[] trinketNames = Trinkets.Names.ToArray();
            string[] propertyNames = PublicProperties.Names.ToArray();

            writer.WriteVersionTag(1);

            writer.WriteStringProperty("p", PeggedUser);
            writer.WriteGuidProperty("ei", ExecutionIdentity);
            writer.WriteGuidProperty("pi", ProcessIdentity);
            writer.WriteGuidProperty("wv", WorkflowVersion);
            writer.WriteGuidProperty("wi", WorkflowIdentity);
            writer.WriteGuidProperty("hi", HandoverIdentity);
            await writer.WriteKnownObjectAsync("pe", ParallelExecutionStack, context);
            // An absent previous handover is written as a null string, and `Create` maps a
            // non-string value back to null.
            writer.WriteStringProperty("phi", PreviousHandoverIdentityOrNull?.ToString());

            await writer.WriteMany("t", Trail.Cast<ITypeConvertable>(), context);
            // Each trinket is awaited through `Trinkets.Read` by name, so names that fail to
            // resolve would throw here rather than be skipped.
            await writer.WriteDictionaryAsync("r", trinketNames, (await trinketNames.SelectAsyncValue(Trinkets.Read))
                .Cast<ITypeConvertable>(), context);
            await writer.WriteDictionaryAsync("pp", propertyNames, (await propertyNames.SelectAsyncValue(PublicProperties.Read))
                .Cast<ITypeConvertable>(), context);
            await writer.WriteKnownObjectAsync("i", Title != null ? Title.ToLocalizedTemplateString() : LocalizedTemplateString.Empty, context);
            writer.WriteStringArrayProperty("o", Roles.ToArray());
        }

        /// <summary>
        /// Rebuilds an execution from its packed form. The workflow is supplied synchronously
        /// before the trail, because `UnpackMany` needs it to restore the step instances.
        /// </summary>
        public DeliverableWorkflowExecution(PackedDeliverableWorkflowExecution packed, PackingContext packingContext)
        {
            ExecutionIdentity = Guid.Parse(packed.ExecutionIdentity);
            HandoverIdentity = Guid.Parse(packed.HandoverIdentity);
            // Both null and an empty string mean there was no previous handover.
            PreviousHandoverIdentityOrNull = !string.IsNullOrEmpty(packed.PreviousHandoverIdentity) ? Guid.Parse(packed.PreviousHandoverIdentity) : null;
            ProcessIdentity = (Guid)packed.ProcessIdentity;
            WorkflowVersion = Guid.Parse(packed.WorkflowVersion);
            WorkflowIdentity = Guid.Parse(packed.WorkflowIdentity);
            Workflow workflow = BlockableTask.Run(async () => await packingContext.Peek<IWorkflowSupplier>().SupplyWorkflowAsync(WorkflowVersion)).GetAwaiter().GetResult();
            ParallelExecutionStack = packed.ParallelExecutionStack.Unpack<ParallelExecutionStack>(packingContext);
            // Restored trinkets always live in a `TrinketDictionary`, whatever kind of space was
            // packed.
            Trinkets = new TrinketDictionary(packed.Trinkets.UnpackDictionary<Trinket>(packingContext));
            PublicProperties = new TrinketDictionary(packed.PublicProperties.UnpackDictionary<Trinket>(packingContext));
            trail = packed.Trail.UnpackMany<WorkflowStepInstance, Workflow>(packingContext, workflow).ToArray();
            Title = packed.Title.Unpack<LocalizedTemplateString>(packingContext).ToMultiLanguageString();
            PeggedUser = packed.PeggedUser;
            // Packed data without roles gives an empty role list instead of null.
            roles = packed.Roles != null ? packed.Roles.Thing.ToArray() : Array.Empty<string>();
        }

        /// <summary>
        /// Reads the properties that `WriteToJson` wrote, using the same keys, and fails fast on a
        /// different version tag.
        /// </summary>
        public static async ValueTask<DeliverableWorkflowExecution> Create(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(1);

            string peggedUser = reader.ReadStringProperty("p");
            Guid executionIdentity = reader.ReadGuidProperty("ei");
            Guid processIdentity = reader.ReadGuidProperty("pi");
            Guid workflowVersion = reader.ReadGuidProperty("wv");
            Guid workflowIdentity = reader.ReadGuidProperty("wi");
            Guid handoverIdentity = reader.ReadGuidProperty("hi");
            ParallelExecutionStack parallelExecutionStack = await reader.ReadKnownObject<ParallelExecutionStack>("pe", context);
            // The pattern match turns a null string into a null Guid; a non-empty string must
            // parse as a Guid.
            Guid? previousHandoverIdentity = reader.ReadStringProperty("phi") is string str ? Guid.Parse(str) : null;

            // The workflow must be resolved before the trail is read, because the trail is read
            // with the workflow as its scope.
            Workflow workflow = await context.Peek<IWorkflowSupplier>().SupplyWorkflowAsync(workflowVersion);
            IEnumerable<WorkflowStepInstance> trailEnumerable = await reader.ReadManyWithScope<WorkflowStepInstance, Workflow>("t", workflow, context);
            WorkflowStepInstance[] trail = trailEnumerable.ToArray();
            TrinketDictionary trinkets = new TrinketDictionary(await reader.ReadDictionary<Trinket>("r", context));
            TrinketDictionary publicProperties = new TrinketDictionary(await reader.ReadDictionary<Trinket>("pp", context));
            SharedMultilanguageString title = (await reader.ReadKnownObject<LocalizedTemplateString>("i", context)).ToMultiLanguageString();
            string[] roles = reader.ReadStringArrayProperty("o");

            return new DeliverableWorkflowExecution(
                peggedUser,
                executionIdentity,
                processIdentity,
                workflowVersion,
                workflowIdentity,
                handoverIdentity,
                parallelExecutionStack,
                previousHandoverIdentity,
                trail,
                trinkets,
                publicProperties,
                title,
                roles);
        }

        /// <summary>
        /// Unlike the public constructor, this one stores the given arrays as they are, without
        /// copying them or checking for null.
        /// </summary>
        private DeliverableWorkflowExecution(
            string peggedUser,
            Guid executionIdentity,
            Guid processIdentity,
            Guid workflowVersion,
            Guid workflowIdentity,
            Guid handoverIdentity,
            ParallelExecutionStack parallelExecutionStack,
            Guid? previousHandoverIdentity,
            WorkflowStepInstance[] trail,
            TrinketDictionary trinkets,
            TrinketDictionary publicProperties,
            SharedMultilanguageString title,
            string[] roles)
        {
            PeggedUser = peggedUser;
            ExecutionIdentity = executionIdentity;
            ProcessIdentity = processIdentity;
            WorkflowVersion = workflowVersion;
            WorkflowIdentity = workflowIdentity;
            HandoverIdentity = handoverIdentity;
            ParallelExecutionStack = parallelExecutionStack;
            PreviousHandoverIdentityOrNull = previousHandoverIdentity;
            this.trail = trail;
            Trinkets = trinkets;
            PublicProperties = publicProperties;
            Title = title;
            this.roles = roles;
        }
    }
}
