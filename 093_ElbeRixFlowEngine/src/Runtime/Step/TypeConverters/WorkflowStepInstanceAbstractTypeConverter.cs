/*
 * Reads and writes the parent block that the step-instance converters share: a version tag, then
 * the step identity, the instance identity and the timestamp, each stored as a string. Converters
 * call it through ReadParent and WriteParent. FromJson returns a WorkflowStepInstanceContainer,
 * whose step identity the caller uses to find the workflow step and which it passes into the
 * instance constructor.
 */
using System;
using System.Globalization;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters
{
    class WorkflowStepInstanceAbstractTypeConverter
    {
        private const int VERSION = 1;
        private const string STEP_IDENTITY_PROPERTY_NAME = "s";
        private const string INSTANCE_IDENTITY_PROPERTY_NAME = "i";
        private const string TIME_STAMP_PROPERTY_NAME = "t";

        internal WorkflowStepInstanceContainer FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // Guid.Parse throws FormatException on malformed text. ToJson writes Guid.ToString's
            // default form, which Guid.Parse accepts.
            var stepId = Guid.Parse(reader.ReadStringProperty(STEP_IDENTITY_PROPERTY_NAME));
            var instanceId = Guid.Parse(reader.ReadStringProperty(INSTANCE_IDENTITY_PROPERTY_NAME));
            // Parsing and writing both use the invariant culture, so the stored timestamp text
            // does not depend on the current machine's culture settings.
            var timeStamp = DateTime.Parse(reader.ReadStringProperty(TIME_STAMP_PROPERTY_NAME), CultureInfo.InvariantCulture);
            return new WorkflowStepInstanceContainer(stepId, instanceId, timeStamp);
        }

        internal void ToJson(WorkflowStepInstance workflowStepInstance, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(STEP_IDENTITY_PROPERTY_NAME, workflowStepInstance.Step.Identity.ToString());
            writer.WriteStringProperty(INSTANCE_IDENTITY_PROPERTY_NAME, workflowStepInstance.Identity.ToString());
            writer.WriteStringProperty(TIME_STAMP_PROPERTY_NAME, workflowStepInstance.Timestamp.ToString(CultureInfo.InvariantCulture));
        }
    }
    /// <summary>
    /// Immutable holder for the three parent fields, filled by FromJson and handed to the concrete
    /// step-instance constructors.
    /// </summary>
    public class WorkflowStepInstanceContainer
    {
        public WorkflowStepInstanceContainer(Guid stepIdentity, Guid instanceIdentity, DateTime timeStamp)
        {
            StepIdentity = stepIdentity;
            InstanceIdentity = instanceIdentity;
            TimeStamp = timeStamp;
        }

        public Guid StepIdentity { get; }
        public Guid InstanceIdentity { get; }
        public DateTime TimeStamp { get; }
    }
}
