/*
 * JSON converters for the job-state container and four running-job types. Each concrete converter
 * writes its own version tag and type-specific fields, then hands the fields shared by all running
 * jobs to RunningJobAbstractConverter inside a parent section. Reading follows the same path and
 * yields a container that the job's constructor or Create factory turns into an object.
 * Sub-workflow jobs nest recursively: the shared fields include a list of sub-job entries, and
 * SubWorkflowRunningJobTypeConverter reads each one into a container holding its own shared fields
 * and sub jobs.
 */
using ElbeRix.Flow.Client.Runtime.JobState.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.JobState.TypeConverters
{
    #region Container Converters
    public class JobStateContainerTypeConverter : IJsonTypeConverter
    {
        private const string RUNNING_JOBS_NAME = "r";
        private const string CONSUMED_NAME = "c";

        private const int VERSION = 1;

        /// <summary>
        /// AssertVersionTag rejects any tag other than 1. The running jobs are read as RunningJob
        /// entries, matching ToJson, which writes them through WriteMany as ITypeConvertable, and
        /// the consumed keys follow.
        /// </summary>
        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            return new JobStateContainer(new JobStateContainerContainer(
                await reader.ReadMany<RunningJob>(RUNNING_JOBS_NAME, context),
                reader.ReadStringArrayProperty(CONSUMED_NAME)), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var jobState = (JobStateContainer)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteMany(RUNNING_JOBS_NAME, jobState.RunningJobs.Cast<ITypeConvertable>(), context);
            writer.WriteStringArrayProperty(CONSUMED_NAME, jobState.ConsumedJobKeys.ToArray());
        }
    }

    public class LocallyStartedRunningJobTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        /// <summary>
        /// Nothing here is awaited, so the result is wrapped in a completed ValueTask. The shared
        /// fields come from the parent section through RunningJobAbstractConverter.
        /// </summary>
        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            return new ValueTask<ITypeConvertable>(new LocallyStartedRunningJob(new LocallyStartedRunningJobContainer(
                reader.ReadParent(() => new RunningJobAbstractConverter().FromJson(reader, context))), context));
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var runningJob = (LocallyStartedRunningJob)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteParentAsync(() => new RunningJobAbstractConverter().ToJson(runningJob, writer, context));
        }
    }

    public class PickedUpRunningJobTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const string EXECUTION_INFO_NAME = "e";

        /// <summary>
        /// Reads the execution info before the parent section, mirroring ToJson, and hands both to
        /// the async PickedUpRunningJob.Create.
        /// </summary>
        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            return await PickedUpRunningJob.Create(new PickedUpRunningJobContainer(
                reader.ReadSerializedObject<ElbeRix.Flow.Communication.DC.SharedExecutionInfo>(EXECUTION_INFO_NAME, context),
                reader.ReadParent(() => new RunningJobAbstractConverter().FromJson(reader, context)))
                , context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var runningJob = (PickedUpRunningJob)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteSerializedObject(EXECUTION_INFO_NAME, runningJob.ExecutionInfo.Shared, context);
            await writer.WriteParentAsync(() => new RunningJobAbstractConverter().ToJson(runningJob, writer, context));
        }
    }
    public class RunningJobAbstractConverter
    {
        /// <summary>
        /// ToJson always writes this version; FromJson still accepts 1, which lacks the two prevent
        /// flags.
        /// </summary>
        private const int VERSION = 2;

        /// <summary>
        /// These short names are the property keys in the stored JSON, and reads look data up by
        /// them, so renaming one leaves existing stored state without that property.
        /// </summary>
        private const string WORKFLOW_VERSION_NAME = "wv";
        private const string WORKFLOW_IDENTITY_NAME = "wi";
        private const string EXECUTION_IDENTITY_NAME = "ei";
        private const string TITLE_NAME = "t";
        private const string ICON_NAME = "i";
        private const string PROCESS_IDENTITY_NAME = "pi";
        private const string SUB_WORKFLOW_JOBS_NAME = "s";
        private const string SUITCASE_VERSION_IDENTIFIERS_NAME = "sv";
        private const string PREVENT_USER_GO_BACK_NAME = "gb";
        private const string PREVENT_USER_TO_PAUSE_NAME = "tp";


        /// <summary>
        /// Dispatches on the stored version tag; any value other than 1 or 2 throws
        /// ProgrammerSanityException.
        /// </summary>
        internal RunningJobContainer FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();
            return version switch
            {
                1 => FromJsonV1(reader, context),
                2 => FromJsonV2(reader, context),
                _ => throw new ProgrammerSanityException($"Unknown version {version}")
            };
        }

        /// <summary>
        /// Version 1 data carries no prevent flags, so both are passed as false.
        /// </summary>
        private RunningJobContainer FromJsonV1(IJsonReader reader, PackingContext context)
        {
            var workflowVersion = reader.ReadGuidProperty(WORKFLOW_VERSION_NAME);
            var workflowIdentity = reader.ReadGuidProperty(WORKFLOW_IDENTITY_NAME);
            var executionIdentity = reader.ReadGuidProperty(EXECUTION_IDENTITY_NAME);
            var title = reader.ReadStringProperty(TITLE_NAME);
            var icon = reader.ReadStringProperty(ICON_NAME);
            var processIdentity = reader.ReadStringProperty(PROCESS_IDENTITY_NAME);
            // The sub-job converter is resolved from the context and cast, and the cast throws if
            // the resolver returns a different converter type. Each sub-job entry becomes a
            // SubWorkflowRunningJobContainer, which calls back into this converter for its own
            // fields and sub jobs.
            var subWorkflowJobConverter = (SubWorkflowRunningJobTypeConverter)context.TypeConverterResolver.ResolveTypeConverter(typeof(SubWorkflowRunningJob));
            var subWorkflowJobContainers = reader.ReadManyObjectsCustom(SUB_WORKFLOW_JOBS_NAME, context, () => subWorkflowJobConverter.FromJsonToContainer(reader, context));
            // Identifiers are stored as strings and parsed with Guid.Parse. Select is deferred, so
            // parsing happens when the sequence is enumerated, and a malformed entry throws at
            // that point.
            var suitcaseVersionIdentifiers = reader.ReadStringArrayProperty(SUITCASE_VERSION_IDENTIFIERS_NAME).Select(Guid.Parse);
            return new RunningJobContainer(workflowVersion, workflowIdentity, executionIdentity, title, icon, processIdentity, subWorkflowJobContainers, suitcaseVersionIdentifiers, false, false);
        }

        /// <summary>
        /// The layout is the same as version 1, plus the two prevent flags read after the suitcase
        /// identifiers.
        /// </summary>
        private RunningJobContainer FromJsonV2(IJsonReader reader, PackingContext context)
        {
            var workflowVersion = reader.ReadGuidProperty(WORKFLOW_VERSION_NAME);
            var workflowIdentity = reader.ReadGuidProperty(WORKFLOW_IDENTITY_NAME);
            var executionIdentity = reader.ReadGuidProperty(EXECUTION_IDENTITY_NAME);
            var title = reader.ReadStringProperty(TITLE_NAME);
            var icon = reader.ReadStringProperty(ICON_NAME);
            var processIdentity = reader.ReadStringProperty(PROCESS_IDENTITY_NAME);
            var subWorkflowJobConverter = (SubWorkflowRunningJobTypeConverter)context.TypeConverterResolver.ResolveTypeConverter(typeof(SubWorkflowRunningJob));
            var subWorkflowJobContainers = reader.ReadManyObjectsCustom(SUB_WORKFLOW_JOBS_NAME, context, () => subWorkflowJobConverter.FromJsonToContainer(reader, context));
            var suitcaseVersionIdentifiers = reader.ReadStringArrayProperty(SUITCASE_VERSION_IDENTIFIERS_NAME).Select(Guid.Parse);
            var preventUserGoBack = reader.ReadBoolProperty(PREVENT_USER_GO_BACK_NAME);
            var preventUserToPause = reader.ReadBoolProperty(PREVENT_USER_TO_PAUSE_NAME);
            return new RunningJobContainer(workflowVersion, workflowIdentity, executionIdentity, title, icon, processIdentity, subWorkflowJobContainers, suitcaseVersionIdentifiers, preventUserGoBack, preventUserToPause);
        }

        /// <summary>
        /// Writes the version 2 layout every time, including both prevent flags. A null
        /// ProcessIdentity is passed as a null string. A set one is written as its default Guid
        /// text, for example 0f8fad5b-d9cb-469f-a165-70867728950e, which Guid.Parse reads back.
        /// </summary>
        internal async ValueTask ToJson(RunningJob runningJob, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);
            writer.WriteGuidProperty(WORKFLOW_VERSION_NAME, runningJob.WorkflowVersion);
            writer.WriteGuidProperty(WORKFLOW_IDENTITY_NAME, runningJob.WorkflowIdentity);
            writer.WriteGuidProperty(EXECUTION_IDENTITY_NAME, runningJob.ExecutionIdentity);
            writer.WriteStringProperty(TITLE_NAME, runningJob.Title);
            writer.WriteStringProperty(ICON_NAME, runningJob.Icon);
            writer.WriteStringProperty(PROCESS_IDENTITY_NAME, runningJob.ProcessIdentity?.ToString());
            // The read side expects each sub-job entry in the layout of
            // SubWorkflowRunningJobTypeConverter.ToJson: its version tag, then a parent section
            // with these shared fields.
            await writer.WriteManyKnownAsync(SUB_WORKFLOW_JOBS_NAME, runningJob.SubWorkflowJobs, context);
            writer.WriteStringArrayProperty(SUITCASE_VERSION_IDENTIFIERS_NAME, runningJob.SuitcaseVersionIdentifiers.Select(s => s.ToString()).ToArray());
            writer.WriteBoolProperty(PREVENT_USER_GO_BACK_NAME, runningJob.PreventUserGoBack);
            writer.WriteBoolProperty(PREVENT_USER_TO_PAUSE_NAME, runningJob.PreventUserToPause);
        }
    }

    public class SeededRunningJobTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const string SEED_NAME = "s";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // The seed is read before the parent section, matching ToJson, which writes it first.
            // SeededRunningJob.Create then turns the container into a job and awaits the rebuild
            // of the seed.
            reader.AssertVersionTag(VERSION);
            var seed = reader.ReadSerializedObject<ElbeRix.Flow.Communication.DC.SharedExecutionSeed>(SEED_NAME, context);
            var containerParent = reader.ReadParent(() => new RunningJobAbstractConverter().FromJson(reader, context));

            return await SeededRunningJob.Create(seed, containerParent, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var runningJob = (SeededRunningJob)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteSerializedObject(SEED_NAME, runningJob.Seed.Shared, context);
            await writer.WriteParentAsync(() => new RunningJobAbstractConverter().ToJson(runningJob, writer, context));
        }
    }

    public class SubWorkflowRunningJobTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        /// <summary>
        /// Builds the job directly from the container. The version tag is checked inside
        /// FromJsonToContainer, which RunningJobAbstractConverter also calls for nested sub-job
        /// entries.
        /// </summary>
        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            return new ValueTask<ITypeConvertable>(new SubWorkflowRunningJob(FromJsonToContainer(reader, context), context));
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var runningJob = (SubWorkflowRunningJob)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteParentAsync(() => new RunningJobAbstractConverter().ToJson(runningJob, writer, context));
        }

        /// <summary>
        /// Returns only a container. For nested entries the SubWorkflowRunningJob is created later,
        /// inside the owning job's scope, so that its Parent resolves from the context.
        /// </summary>
        internal SubWorkflowRunningJobContainer FromJsonToContainer(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            return new SubWorkflowRunningJobContainer(reader.ReadParent(() => new RunningJobAbstractConverter().FromJson(reader, context)));
        }
    }
    #endregion
}
