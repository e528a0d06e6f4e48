/*
 * Defines a list-selection input step and turns it into a runtime item. At run time, Create
 * resolves Source to a table, lets RowTemplate build selectable rows using the default-selection
 * expression and barcode match fields, and wraps them with the resolved prompt in a
 * ListSelectionItem. GetOutputVariable uses MultiSelect to decide what the step yields: a renamed
 * copy of the whole source table, or a single row. Pack and the packed constructor convert the
 * template to and from PackedListSelectionItemTemplate and keep the same fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public class ListSelectionItemTemplate : InputInteractionItemTemplate, ICanBePacked
	{
		public bool AutoShow { get; private set; }
		public LocalizedTemplateString Prompt { get; private set; }
		public VariableUsage Source { get; private set; }
		public string GroupFieldId { get; private set; }
		public ListRowTemplate RowTemplate { get; private set; }
		public TemplateString DefaultSelectionExpression { get; private set; }
		public TemplateString ResultTransformationExpression { get; private set; }
		public bool MultiSelect { get; private set; }
        public IList<string> BarcodeMatchFields { get; private set; }
        public bool HandlesBarcodesInternally { get; private set; }

		public ListSelectionItemTemplate(
			string outputVariableName, 
			VariableUsage source, 
			bool autoShow, 
			ListRowTemplate rowTemplate, 
			bool multiSelect, 
			TemplateString defaultSelectionExpression, 
			TemplateString resultTransformationExpression, 
			LocalizedTemplateString prompt, 
            bool handlesBarcodesInternally,
            IEnumerable<string> barcodeMatchFields)
			: base(outputVariableName)
		{
			this.Source = source;
			this.DefaultSelectionExpression = defaultSelectionExpression;
			this.AutoShow = autoShow;
			this.RowTemplate = rowTemplate;
			this.MultiSelect = multiSelect;
			this.Prompt = prompt;
			this.ResultTransformationExpression = resultTransformationExpression;
			// The constructor copies the sequence into a list, so barcodeMatchFields must not be
			// null because ToList throws on null.
			this.BarcodeMatchFields = barcodeMatchFields.ToList();
            this.HandlesBarcodesInternally = handlesBarcodesInternally;
		}

		/// <summary>
		/// Both branches resolve Source as a TableVariable in the given collection. Only the shape
		/// differs: a multi-select step yields a table, and a single-select step yields one row.
		/// </summary>
		public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
		{
			if (this.MultiSelect)
				return input.Resolve<TableVariable>(this.Source).CloneAndRename(this.OutputVariableName);
			return input.Resolve<TableVariable>(this.Source).ToRowVariable(this.OutputVariableName);
		}

		internal override InteractionItem Create(Runtime.ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			// The source is resolved against the current trinket space, so it reflects the data at
			// the moment the item is shown.
			TableTrinket effectiveSource = this.Source.ResolveTrinket(trinkets).Convert<TableTrinket>();

            // The collection is created first so it carries the multi-select flag, and it is
            // passed to the row builder before WithRows attaches the built rows.
            var rows = new SelectableListRowCollection(MultiSelect);
            var selectableRows = this.RowTemplate.CreateSelectableListRows(rows, effectiveSource, trinkets, languageCode, this.DefaultSelectionExpression, BarcodeMatchFields);

            return new ListSelectionItem(
				this.Prompt.ResolveToString(trinkets, languageCode),
				this.AutoShow,
                rows.WithRows(selectableRows),
				this,
				habitat);
		}

		/// <summary>
		/// Explicit interface implementation. The subclass fields are packed here, and the
		/// inherited state is packed through this.Pack and attached as the parent.
		/// </summary>
		PackingContainer ICanBePacked.Pack(PackingContext context)
		{
			return new PackedListSelectionItemTemplate
				{
					RowTemplate = context.Pack(this.RowTemplate),
					Multiselect = this.MultiSelect,
					Source = this.Source.ToTypeAndPathString(),
					Prompt = context.Pack(this.Prompt),
					ResultTransformationExpression = this.ResultTransformationExpression != null ? this.ResultTransformationExpression.ToString() : null,
					AutoShow = AutoShow,
					DefaultSelectionExpression = context.Pack(this.DefaultSelectionExpression),
                    BarcodeMatchFieldsSemicolonSeparated = BarcodeMatchFields.ToString(";"),
                    HandlesBarcodesInternally = HandlesBarcodesInternally
				}
				.WithParent(this.Pack(context));
		}

		/// <summary>
		/// Restores the fields that Pack wrote, and the base restores the inherited state from
		/// packed.Parent.
		/// </summary>
		public ListSelectionItemTemplate(PackedListSelectionItemTemplate packed, PackingContext context)
			: base(packed.Parent, context)
		{
			this.RowTemplate = packed.RowTemplate.Unpack<ListRowTemplate>(context);
			this.MultiSelect = packed.Multiselect;
			this.AutoShow = packed.AutoShow;
			// Re-parses the transformation text only when it was present.
			this.ResultTransformationExpression = packed.ResultTransformationExpression != null ? TemplateString.Parse(packed.ResultTransformationExpression) : null;
			// Source was packed with ToTypeAndPathString, so it is parsed with its type included.
			this.Source = VariableUsage.ParseWithType(packed.Source);
			this.Prompt = packed.Prompt.Unpack<LocalizedTemplateString>(context);
			this.DefaultSelectionExpression = packed.DefaultSelectionExpression.Unpack<TemplateString>(context);
            // Empty entries are dropped, so "Sku;;Ean;" gives [Sku, Ean]. A missing value gives an
            // empty list rather than null.
            this.BarcodeMatchFields = packed.BarcodeMatchFieldsSemicolonSeparated.IfNotNull(s =>
                s.Value.Split(';').Where(v => !String.IsNullOrEmpty(v)).ToList()).IfNull(() => new List<string>());
            this.HandlesBarcodesInternally = packed.HandlesBarcodesInternally;
		}
	}
}
