/*
 * Builds an input item that shows one image cell for each row of the table trinket named by the
 * source variable. Create resolves the prompt and hands the lazily produced cells to a runtime
 * ImageSelectionItem. CreateCells evaluates the text, image and default-selection templates row by
 * row against a per-row trinket space. Packing stores the source as a type-and-path string, the
 * two plain templates as strings and the localized templates through the packing context, all
 * under a parent that holds the input-item base data.
 */
using System.Collections.Generic;
using Framework;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.ParameterException;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Text.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Template.ParameterHelp;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public class ImageSelectionItemTemplate : InputInteractionItemTemplate, ICanBePacked
	{
		readonly VariableUsage source;
		readonly LocalizedTemplateString itemTextTemplate;
		readonly TemplateString imageSourceTemplate;
		readonly bool multiselect;
		readonly TemplateString defaultSelectionExpression;
		readonly LocalizedTemplateString prompt;

		public ImageSelectionItemTemplate (
			string outputVariableName, VariableUsage source, LocalizedTemplateString itemTextTemplate, TemplateString imageSourceTemplate, bool multiselect, TemplateString defaultSelectionExpression, LocalizedTemplateString prompt)
			:base (outputVariableName)
		{
			this.source = source;
			this.itemTextTemplate = itemTextTemplate;
			this.imageSourceTemplate = imageSourceTemplate;
			this.multiselect = multiselect;
			this.defaultSelectionExpression = defaultSelectionExpression;
			this.prompt = prompt;
		}

		public VariableUsage Source { get { return source; } }
		public bool MultiSelect { get { return multiselect; } }

		internal override InteractionItem Create (ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{

			// CreateCells is an iterator, so the table reader is opened only when the runtime item
			// enumerates the cells, and opened again on every enumeration.
			return new ImageSelectionItem(this, prompt.ResolveToString(trinkets, languageCode), CreateCells(trinkets, languageCode), habitat);
		}

		internal IEnumerable<ImageSelectionItemCell> CreateCells(ITrinketSpace trinkets, string languageCode)
		{
			var table = source.ResolveTrinket<TableTrinket>(trinkets);
			// Gives each cell its position in reading order: the first row read gets 0, the third
			// gets 2.
			int outputIndex = 0;
			using (var reader = table.GetReader())
			{
				// The row trinket space is created once, before the first Read, and reused for
				// every row; the templates are resolved only after each Read.
				var thisRowTrinkets = reader.ToRowTrinketSpace(table.FieldNames, trinkets);
				while (reader.Read())
				{
					yield return new ImageSelectionItemCell(
						itemTextTemplate.ResolveToString(thisRowTrinkets, languageCode),
						imageSourceTemplate.ResolveToString(thisRowTrinkets),
						defaultSelectionExpression.IsTruthy(thisRowTrinkets),
						outputIndex++);
				}
			}
		}

		#region IPackable

		PackingContainer ICanBePacked.Pack (PackingContext context)
		{
			var packed = new PackedImageSelectionItemTemplate
			{
				Source = source.ToTypeAndPathString(),
				DefaultSelectionExpression = defaultSelectionExpression.IfNotNull(e => e.ToString()),
				ItemImageTemplate = imageSourceTemplate.IfNotNull(t => t.ToString()),
				ItemTextTemplate = context.Pack(itemTextTemplate),
				Multiselect = multiselect,
				Prompt = context.Pack(prompt),
			};

			// Because this class implements ICanBePacked.Pack explicitly, the unqualified Pack
			// call binds to an inherited Pack instead of calling itself.
			return packed.WithParent (Pack (context));
		}
		public ImageSelectionItemTemplate(PackedImageSelectionItemTemplate packed, PackingContext context)
			: base((PackedInputInteractionItemTemplate)packed.Parent, context)
		{
			source = VariableUsage.ParseWithType(packed.Source);

			// A missing default-selection or image template is replaced by an empty string before
			// parsing, so both fields are non-null after decoding even when the packed values were
			// null.
			defaultSelectionExpression = TemplateString.Parse (packed.DefaultSelectionExpression ?? (ElbeRix.Framework.Serialization.PackedString)"");
			imageSourceTemplate = TemplateString.Parse(packed.ItemImageTemplate ?? (ElbeRix.Framework.Serialization.PackedString)"");
			itemTextTemplate = context.Unpack<LocalizedTemplateString>(packed.ItemTextTemplate);
			multiselect = packed.Multiselect;
			prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
		}
		#endregion

		
	}
}
