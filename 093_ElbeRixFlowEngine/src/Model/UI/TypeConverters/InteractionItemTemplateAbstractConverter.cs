/*
 * Reads and writes the common interaction item data: a Guid identity, a layout row number and a
 * condition-to-hide template. Item converters reach it as their parent part. FromJson dispatches
 * on the stored version tag, while ToJson always writes the current version 2.
 */
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
	public class InteractionItemTemplateAbstractConverter
	{
		private const int Version = 2;

		private const string IdentityName = "i";
		private const string LayoutRow = "l";
		private const string TemplateConditionToHideName = "ch";

		internal ValueTask<InteractionItemTemplateContainer> FromJson(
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
		/// Version 1 has no hide condition, so TemplateString.Empty is used; nothing is awaited, so
		/// the container is returned in an already completed ValueTask.
		/// </summary>
		private ValueTask<InteractionItemTemplateContainer> FromJsonV1(
			IJsonReader reader,
			PackingContext context)
		{
			// Read properties.
			Guid identity = Guid.Parse(reader.ReadStringProperty(IdentityName));
			// A null layout row string maps to -1; otherwise the text is parsed as an int, so a
			// non-numeric value throws FormatException.
			string layoutRowString = reader.ReadStringProperty(LayoutRow);
			TemplateString conditionToHideTemplate = TemplateString.Empty;

			// Create container.
			InteractionItemTemplateContainer container = new InteractionItemTemplateContainer(
				identity: identity,
				layoutRow: (layoutRowString == null) ? -1 : int.Parse(layoutRowString),
				conditionToHideTemplate: conditionToHideTemplate);

			// Return container.
			return new ValueTask<InteractionItemTemplateContainer>(container);
		}

		private async ValueTask<InteractionItemTemplateContainer> FromJsonV2(
			IJsonReader reader,
			PackingContext context)
		{
			// Read properties.
			Guid identity = Guid.Parse(reader.ReadStringProperty(IdentityName));
			string layoutRowString = reader.ReadStringProperty(LayoutRow);

			TemplateString conditionToHideTemplate = await reader.ReadKnownObject<TemplateString>(TemplateConditionToHideName, context).ConfigureAwait(false);

			// Create container.
			InteractionItemTemplateContainer container = new InteractionItemTemplateContainer(
				identity: identity,
				layoutRow: (layoutRowString == null) ? -1 : int.Parse(layoutRowString),
				conditionToHideTemplate: conditionToHideTemplate);

			// Return container.
			return container;
		}

		internal async ValueTask ToJson(
			InteractionItemTemplate template,
			IJsonWriter writer,
			PackingContext context)
		{
			writer.WriteVersionTag(Version);

			// Guid.ToString gives the hyphenated form that Guid.Parse in both readers accepts.
			writer.WriteStringProperty(IdentityName, template.Identity.ToString());
			// LayoutRow is written as its decimal text, so a row of -1 is written as "-1" and
			// int.Parse turns it back into -1.
			writer.WriteStringProperty(LayoutRow, template.LayoutRow.ToString());
			await writer.WriteKnownObjectAsync(TemplateConditionToHideName, template.ConditionToHideTemplate, context).ConfigureAwait(false);
		}
	}
}
