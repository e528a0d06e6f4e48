/*
 * Reads and writes a binary option input item as JSON. The layout is a version tag, six own
 * properties, the initial value, and then the inherited input-item fields written by the parent
 * converter. FromJson dispatches on the stored version: version 1 lacks the initial value and gets
 * an empty string, while version 2 reads it. ToJson always writes the version 2 layout, so version
 * 1 data takes the newer shape when saved again.
 */
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
	public class BinaryOptionInputItemTypeConverter : IJsonTypeConverter
	{
		/// <summary>
		/// This is the current layout number; version 1 remains readable.
		/// </summary>
		private const int VERSION = 2;
		private const string OPTION_ONE_VALUE_NAME = "ov";
		private const string OPTION_TWO_VALUE_NAME = "tv";
		private const string OPTION_ONE_TEXT_NAME = "ot";
		private const string OPTION_TWO_TEXT_NAME = "tt";
		private const string IS_OPTION_ONE_NAME = "io";
		private const string IS_OPTION_TWO_NAME = "it";
		private const string INITIAL_VALUE_PROPERTY_NAME = "iv";
		public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			int version = reader.ReadVersionTag();
			ITypeConvertable message;
			switch (version)
			{
				case 1:
					{
						message = FromJsonV1(reader, context);
						break;
					}
				case VERSION:
					{
						message = FromJsonV2(reader, context);
						break;
					}
				default:
					// Any tag other than 1 or 2 aborts the read rather than guessing a layout.
					throw new ProgrammerSanityException($"Unknown version {version}");
			}
			return new ValueTask<ITypeConvertable>(message);
		}

		/// <summary>
		/// Version 1 has no initial value property, so the container receives an empty string in
		/// its place.
		/// </summary>
		private ITypeConvertable FromJsonV1(IJsonReader reader, PackingContext context)
		{
			// Arguments evaluate left to right, so properties are read in the same order ToJson
			// writes them, with the parent section last.
			return new BinaryOptionInputItem(new BinaryOptionInputItemContainer(
													reader.ReadStringProperty(OPTION_ONE_VALUE_NAME),
													reader.ReadStringProperty(OPTION_TWO_VALUE_NAME),
													reader.ReadStringProperty(OPTION_ONE_TEXT_NAME),
													reader.ReadStringProperty(OPTION_TWO_TEXT_NAME),
													reader.ReadBoolProperty(IS_OPTION_ONE_NAME),
													reader.ReadBoolProperty(IS_OPTION_TWO_NAME),
													string.Empty,
													reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context))
												), context);
		}
		
		/// <summary>
		/// Identical to version 1 except that the seventh argument reads the stored "iv" property.
		/// </summary>
		private ITypeConvertable FromJsonV2(IJsonReader reader, PackingContext context)
		{
			return new BinaryOptionInputItem(new BinaryOptionInputItemContainer(
													reader.ReadStringProperty(OPTION_ONE_VALUE_NAME),
													reader.ReadStringProperty(OPTION_TWO_VALUE_NAME),
													reader.ReadStringProperty(OPTION_ONE_TEXT_NAME),
													reader.ReadStringProperty(OPTION_TWO_TEXT_NAME),
													reader.ReadBoolProperty(IS_OPTION_ONE_NAME),
													reader.ReadBoolProperty(IS_OPTION_TWO_NAME),
													reader.ReadStringProperty(INITIAL_VALUE_PROPERTY_NAME),
													reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context))
												), context);
		}

		public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			var buttonItem = (BinaryOptionInputItem)canBeParsed;
			// The literal 2 equals VERSION, so every save uses the newest layout.
			writer.WriteVersionTag(2);
			writer.WriteStringProperty(OPTION_ONE_VALUE_NAME, buttonItem.OptionOneValue);
			writer.WriteStringProperty(OPTION_TWO_VALUE_NAME, buttonItem.OptionTwoValue);
			writer.WriteStringProperty(OPTION_ONE_TEXT_NAME, buttonItem.OptionOneText);
			writer.WriteStringProperty(OPTION_TWO_TEXT_NAME, buttonItem.OptionTwoText);
			writer.WriteBoolProperty(IS_OPTION_ONE_NAME, buttonItem.IsOptionOne);
			writer.WriteBoolProperty(IS_OPTION_TWO_NAME, buttonItem.IsOptionTwo);
			writer.WriteStringProperty(INITIAL_VALUE_PROPERTY_NAME, buttonItem.InitialValue);
			// Writes the inherited input-item fields after this item's own properties, which is
			// where the readers' ReadParent call expects them.
			writer.WriteParent(() => new InputInteractionItemAbstractConverter().ToJson(buttonItem, writer, context));
			return new ValueTask();
		}
	}
}
