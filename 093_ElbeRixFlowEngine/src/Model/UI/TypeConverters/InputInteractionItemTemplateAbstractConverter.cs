/*
 * Reads and writes the input-specific part of input interaction item templates: the output
 * variable name and the reload merge strategy, layered over the common interaction item data.
 * Concrete converters such as the image selection one call FromJson and ToJson through
 * ReadParentAsync and WriteParentAsync. This class in turn delegates its own parent to
 * InteractionItemTemplateAbstractConverter before it handles its own properties.
 */
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
	public class InputInteractionItemTemplateAbstractConverter
	{
		/// <summary>
		/// ToJson always writes version 2; FromJson also accepts version 1, whose data has no
		/// reload strategy key.
		/// </summary>
		private const int VERSION = 2;
		private const string OUTPUT_VARIABLE_NAME = "i";
		private const string RELOAD_MERGE_STRATEGY_NAME = "rs";

		internal ValueTask<InputInteractionItemTemplateContainer> FromJson(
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
					throw new ProgrammerSanityException($"Unknown version {version}.");
			}
		}

		/// <summary>
		/// Version 1 carries no reload strategy, so DiscardChanges is substituted; the parent is
		/// read first, matching the order ToJson uses.
		/// </summary>
		private async ValueTask<InputInteractionItemTemplateContainer> FromJsonV1(
			IJsonReader reader,
			PackingContext context)
		{
			// Read parent.
			InteractionItemTemplateContainer itemTemplateInfo = await reader
				.ReadParentAsync(() => new InteractionItemTemplateAbstractConverter().FromJson(
					reader,
					context))
				.ConfigureAwait(false);

			// Default strategy
			ReloadMergeStrategy reloadStrategy = ReloadMergeStrategy.DiscardChanges;

			// Read properties.
			string outputVariableName = reader.ReadStringProperty(OUTPUT_VARIABLE_NAME);

			// Return container.
			return new InputInteractionItemTemplateContainer(
				outputVariableName,
				reloadStrategy,
				itemTemplateInfo);
		}

		private async ValueTask<InputInteractionItemTemplateContainer> FromJsonV2(
			IJsonReader reader,
			PackingContext context)
		{
			// Read parent.
			InteractionItemTemplateContainer itemTemplateInfo = await reader
				.ReadParentAsync(() => new InteractionItemTemplateAbstractConverter().FromJson(
					reader,
					context))
				.ConfigureAwait(false);

			string outputVariableName = reader.ReadStringProperty(OUTPUT_VARIABLE_NAME);
			// The strategy is stored by enum name, as produced by ToString in ToJson; for example
			// DiscardChanges is written as the text DiscardChanges and mapped back by ToEnum.
			ReloadMergeStrategy reloadStrategy = reader.ReadStringProperty(RELOAD_MERGE_STRATEGY_NAME).ToEnum<ReloadMergeStrategy>();

			// Return container.
			return new InputInteractionItemTemplateContainer(
				outputVariableName,
				reloadStrategy,
				itemTemplateInfo);
		}

		internal async ValueTask ToJson(
			InputInteractionItemTemplate template,
			IJsonWriter writer,
			PackingContext context)
		{
			// Write version tag.
			writer.WriteVersionTag(VERSION);

			// Write parent.
			await writer
				.WriteParentAsync(() => new InteractionItemTemplateAbstractConverter().ToJson(template, writer, context))
				.ConfigureAwait(false);

			writer.WriteStringProperty(OUTPUT_VARIABLE_NAME, template.OutputVariableName);
			writer.WriteStringProperty(RELOAD_MERGE_STRATEGY_NAME, template.ReloadMergeStrategy.ToString());
		}
	}
}
