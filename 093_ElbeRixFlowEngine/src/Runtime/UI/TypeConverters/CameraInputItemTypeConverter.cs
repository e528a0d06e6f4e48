/*
 * Stores a camera input item as a version-1 tag, the prompt string, the captured FileReference as
 * a nested known object, and the inherited input-item fields. FromJson reads the prompt and the
 * value before building the container, whose last argument reads the parent section.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
	public class CameraInputItemTypeConverter : IJsonTypeConverter
	{
		private const int VERSION = 1;
		private const string PROMPT_NAME = "p";
		private const string VALUE_NAME = "v";
		public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			// Throws unless the stored tag is 1.
			reader.AssertVersionTag(VERSION);
			var prompt = reader.ReadStringProperty(PROMPT_NAME);
			var value = await reader.ReadKnownObject<FileReference>(VALUE_NAME, context);
			return new CameraInputItem(new CameraInputItemContainer(
													prompt,
													value,
													reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context))
												), context);
		}

		public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			var cameraInputItem = (CameraInputItem)canBeParsed;
			writer.WriteVersionTag(1);
			writer.WriteStringProperty(PROMPT_NAME, cameraInputItem.Prompt);
			await writer.WriteKnownObjectAsync(VALUE_NAME, cameraInputItem.Value, context);
			// Written after the awaited file reference so that the parent section comes last, the
			// position where FromJson reads it.
			writer.WriteParent(() => new InputInteractionItemAbstractConverter().ToJson(cameraInputItem, writer, context));
		}
	}
}
