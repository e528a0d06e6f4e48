/*
 * Converts a button item to and from JSON as a version tag, its text under "t", and the inherited
 * interaction-item fields written by the parent converter. Reading accepts only version 1 and
 * builds the item through a container.
 */
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
	public class ButtonItemTypeConverter : IJsonTypeConverter
	{
		private const int VERSION = 1;
		private const string TEXT_NAME = "t";
		public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			int version = reader.ReadVersionTag();
			ITypeConvertable message;
			// Only version 1 exists; any other tag throws, so data in another layout is refused
			// rather than misread.
			if (version == 1)
			{
				message = FromJsonV1(reader, context);
			}
			else
			{
				throw new ProgrammerSanityException($"Unknown version {version}");
			}
			return new ValueTask<ITypeConvertable>(message);
		}

		private ITypeConvertable FromJsonV1(IJsonReader reader, PackingContext context)
		{
			return new ButtonItem(new ButtonItemContainer(
													reader.ReadStringProperty(TEXT_NAME),
													reader.ReadParent(() => new InteractionItemAbstractConverter().FromJson(reader, context))
												), context);
		}

		public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			var buttonItem = (ButtonItem)canBeParsed;
			writer.WriteVersionTag(1);
			writer.WriteStringProperty(TEXT_NAME, buttonItem.Text);
			// Uses the interaction-item converter, not the input-item one, matching the converter
			// the reader passes to ReadParent.
			writer.WriteParent(() => new InteractionItemAbstractConverter().ToJson(buttonItem, writer, context));
			return new ValueTask();
		}
	}
}
