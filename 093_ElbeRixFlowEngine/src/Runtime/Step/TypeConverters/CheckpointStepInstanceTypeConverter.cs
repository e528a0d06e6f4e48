/*
 * Converts a checkpoint step instance to JSON and back. It stores a version tag, the parent
 * step-instance fields, and the instance's title and text as two string properties. On reading,
 * the checkpoint step is resolved by identity from the Workflow in the packing context.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters
{
	public class CheckpointStepInstanceTypeConverter : IJsonTypeConverter
	{
		const int VERSION = 1;
		/// <summary>
		/// The property keys are kept short because they are written into every stored checkpoint;
		/// renaming them would stop existing JSON from being read.
		/// </summary>
		const string TITLE_PROPERTY_NAME = "ti";
		const string TEXT_PROPERTY_NAME = "te";

		public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			reader.AssertVersionTag(VERSION);
			var container = reader.ReadParent(() => new WorkflowStepInstanceAbstractTypeConverter().FromJson(reader, context));
			// Title and text are read after the parent, in the same order that ToJson writes them.
			string title = reader.ReadStringProperty(TITLE_PROPERTY_NAME);
			string text = reader.ReadStringProperty(TEXT_PROPERTY_NAME);

			var step = (CheckpointStep)context.Peek<Workflow>().FindWorkflowStep(container.StepIdentity);
			return new ValueTask<ITypeConvertable>(new CheckpointStepInstance(container, title, text, context, step));
		}

		public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			var checkpointStepInstance = (CheckpointStepInstance)canBeParsed;
			writer.WriteVersionTag(VERSION);
			writer.WriteParent(() => new WorkflowStepInstanceAbstractTypeConverter().ToJson(checkpointStepInstance, writer, context));
			writer.WriteStringProperty(TITLE_PROPERTY_NAME, checkpointStepInstance.Title);
			writer.WriteStringProperty(TEXT_PROPERTY_NAME, checkpointStepInstance.Text);
			return default;
		}
	}
}
