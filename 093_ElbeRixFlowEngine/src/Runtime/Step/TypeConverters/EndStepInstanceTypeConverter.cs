/*
 * Converts an end step instance to JSON and back, asynchronously. After the version tag and parent
 * fields it stores a result record, the identifier and version of the next workflow as GUID
 * strings, and a dictionary of linked start trinkets. Reading takes these back in the same order
 * that ToJson writes them. It then looks up the end step by identity in the Workflow in the
 * packing context and passes everything to the EndStepInstance constructor.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters
{
	public class EndStepInstanceTypeConverter : IJsonTypeConverter
	{
		const int VERSION = 1;
		const string RESULT_PROPERTY_NAME = "r";
		const string NEXT_WORKFLOW_VERSION_PROPERTY_NAME = "nv";
		const string NEXT_WORKFLOW_IDENTIFIER_PROPERTY_NAME = "ni";
		const string LINKED_START_TRINKETS_PROPERTY_NAME = "t";

		public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			reader.AssertVersionTag(VERSION);
			var container = reader.ReadParent(() => new WorkflowStepInstanceAbstractTypeConverter().FromJson(reader, context));
			// Nested objects go through ReadKnownObject with the same context, so their own
			// converters can use it as well.
			var result = await reader.ReadKnownObject<RecordTrinket>(RESULT_PROPERTY_NAME, context);
			// Guid.Parse throws FormatException if the stored string is not a GUID; ToJson writes
			// it with Guid.ToString, whose default format Parse accepts.
			var nextWorkflowVersion = Guid.Parse(reader.ReadStringProperty(NEXT_WORKFLOW_VERSION_PROPERTY_NAME));
			var nextWorkflowIdentifier = Guid.Parse(reader.ReadStringProperty(NEXT_WORKFLOW_IDENTIFIER_PROPERTY_NAME));
			var linkedTrinkets = await reader.ReadKnownObject<TrinketDictionary>(LINKED_START_TRINKETS_PROPERTY_NAME, context);

			var step = (EndStep)context.Peek<Workflow>().FindWorkflowStep(container.StepIdentity);
			// Because the method is async, the instance is returned directly and wrapped in the
			// ValueTask by the compiler.
			return new EndStepInstance(container, step, result, nextWorkflowVersion, nextWorkflowIdentifier, linkedTrinkets, context);
		}

		public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			var endStepInstance = (EndStepInstance)canBeParsed;
			writer.WriteVersionTag(VERSION);
			writer.WriteParent(() => new WorkflowStepInstanceAbstractTypeConverter().ToJson(endStepInstance, writer, context));
			await writer.WriteKnownObjectAsync(RESULT_PROPERTY_NAME, endStepInstance.Result, context);
			// The OrEmpty properties give a GUID in every case, so these string properties are
			// always written and the Guid.Parse calls in FromJson always have a value to read.
			writer.WriteStringProperty(NEXT_WORKFLOW_VERSION_PROPERTY_NAME, endStepInstance.NextWorkflowVersionOrEmpty.ToString());
			writer.WriteStringProperty(NEXT_WORKFLOW_IDENTIFIER_PROPERTY_NAME, endStepInstance.NextWorkflowIdentifierOrEmpty.ToString());
			await writer.WriteKnownObjectAsync(LINKED_START_TRINKETS_PROPERTY_NAME, endStepInstance.LinkedStartTrinkets, context);
		}
	}
}
