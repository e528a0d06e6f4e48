/*
 * Turns an ItemCreationSubTaskTemplate into JSON and back. The sub task data comes from
 * OutputSubTaskTemplateAbstractConverter as the parent part, read and written before this
 * converter's own reload merge strategy. FromJson picks a reader by version tag, while ToJson
 * always writes version 2.
 */
using Newtonsoft.Json.Linq;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
	public class ItemCreationSubTaskTemplateTypeConverter : IJsonTypeConverter
	{
		/// <summary>
		/// ToJson always writes version 2; FromJson still accepts version 1.
		/// </summary>
		private const int VERSION = 2;
		private const string RELOAD_MERGE_STRATEGY_NAME = "rs";

		public ValueTask<ITypeConvertable> FromJson(
			IJsonReader reader,
			PackingContext context)
		{
			int version = reader.ReadVersionTag();

			switch (version)
			{
				case 1:
					return FromJsonV1(reader, context);
				case 2:
					return FromJsonV2(reader, context);
				default:
					throw new ProgrammerSanityException(string.Format("Unknown version {0}", version));
			}
		}

		/// <summary>
		/// Version 1 data has no strategy key, so the container gets DiscardChanges.
		/// </summary>
		private async ValueTask<ITypeConvertable> FromJsonV1(
			IJsonReader reader,
			PackingContext context)
		{
			var parentContainer = await reader
				.ReadParentAsync(() => new OutputSubTaskTemplateAbstractConverter().FromJson(
					reader,
					context))
				.ConfigureAwait(false);
			var selfContainer = new ItemCreationSubTaskTemplateContainer(parentContainer, ReloadMergeStrategy.DiscardChanges);

			return new ItemCreationSubTaskTemplate(selfContainer, context);
		}

		private async ValueTask<ITypeConvertable> FromJsonV2(
			IJsonReader reader,
			PackingContext context)
		{
			var parentContainer = await reader
				.ReadParentAsync(() => new OutputSubTaskTemplateAbstractConverter().FromJson(
					reader,
					context))
				.ConfigureAwait(false);
			// The strategy name written by ToString in ToJson is mapped back to the enum here,
			// after the parent has been read.
			ReloadMergeStrategy strategy = reader.ReadStringProperty(RELOAD_MERGE_STRATEGY_NAME).ToEnum<ReloadMergeStrategy>();
			var selfContainer = new ItemCreationSubTaskTemplateContainer(parentContainer, strategy);

			return new ItemCreationSubTaskTemplate(selfContainer, context);
		}

		public async ValueTask ToJson(
			ITypeConvertable canBeParsed,
			IJsonWriter writer,
			PackingContext context)
		{
			// The direct cast throws InvalidCastException for any other convertible type.
			ItemCreationSubTaskTemplate template = (ItemCreationSubTaskTemplate)canBeParsed;
			
			writer.WriteVersionTag(VERSION);

			await writer
				.WriteParentAsync(() => new OutputSubTaskTemplateAbstractConverter().ToJson(
					template,
					writer,
					context))
				.ConfigureAwait(false);

			// Written after the parent, the same position FromJsonV2 reads it from; the enum name,
			// for example DiscardChanges, is stored as text.
			writer.WriteStringProperty(RELOAD_MERGE_STRATEGY_NAME, template.ReloadMergeStrategy.ToString());
		}
	}
}
