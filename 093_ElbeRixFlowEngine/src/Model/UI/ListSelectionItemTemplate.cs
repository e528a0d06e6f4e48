/*
 * Describes a list from which the user picks rows, and the variable that receives the choice.
 * Create resolves Source to a table and creates an empty SelectableListRowCollection. The
 * ListRowTemplate then builds one row per table row and records each row's default selection in
 * that collection, and the finished rows are attached for the ListSelectionItem. GetOutputVariable
 * shapes the output after MultiSelect. Pack and the packed constructor round-trip every setting,
 * with fallbacks for packed data that lacks newer fields.
 */
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class ListSelectionItemTemplate : InputInteractionItemTemplate, ICanBePacked, ITypeConvertable
    {
        public ListSelectionItemTemplate(string outputVariableName, VariableUsage source, bool autoShow, ListSelectionInlineOption inlineOption, ListRowTemplate rowTemplate, bool multiSelect, 
            TemplateString defaultSelectionExpression, TemplateString resultTransformationExpression, LocalizedTemplateString prompt, bool handlesBarcodesInternally, IEnumerable<string> barcodeMatchFields, 
            bool allowEmpty, ReloadMergeStrategy reloadMergeStrategy) 
            : base(outputVariableName, reloadMergeStrategy)
        {
            this.AllowEmpty = allowEmpty;
            this.Source = source;
            this.DefaultSelectionExpression = defaultSelectionExpression;
            this.AutoShow = autoShow;
            this.InlineOption = inlineOption;
            this.RowTemplate = rowTemplate;
            this.MultiSelect = multiSelect;
            this.Prompt = prompt;
            this.ResultTransformationExpression = resultTransformationExpression;
            // ToList copies the given fields, so later changes to the caller's sequence do not
            // reach the template. A null sequence throws here.
            this.BarcodeMatchFields = barcodeMatchFields.ToList();
            this.HandlesBarcodesInternally = handlesBarcodesInternally;
        }

        public bool AllowEmpty  { get; }
        public bool AutoShow { get; }
        public ListSelectionInlineOption InlineOption { get; }
        public LocalizedTemplateString Prompt { get; }
        public VariableUsage Source { get; }
        public ListRowTemplate RowTemplate { get; }
        public TemplateString DefaultSelectionExpression { get; }
        public TemplateString ResultTransformationExpression { get; }
        public bool MultiSelect { get; }
        public IReadOnlyList<string> BarcodeMatchFields { get; }
        public bool HandlesBarcodesInternally { get; }

        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            // Multi-select output keeps the source table under the new name, while single select
            // turns it into a row variable.
            if (this.MultiSelect)
                return input.Resolve<TableVariable>(this.Source).CloneAndRename(this.OutputVariableName);
            else
                return input.Resolve<TableVariable>(this.Source).ToRowVariable(this.OutputVariableName);
        }

        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            var scopedTrinkets = await (await this.Source.ResolveTrinket(trinkets)).ConvertToTableTrinketAsync();
            // The collection is created before the rows because each selectable row is built with
            // a reference to it and stores its initial selection there. WithRows attaches the
            // finished rows afterwards.
            var rowCollection = new SelectableListRowCollection(this.MultiSelect);
            // The values of BarcodeMatchFields are read from every row into a name-to-string map
            // that the row keeps. DefaultSelectionExpression is evaluated once per row.
            IReadOnlyCollection<SelectableListRow> rows = await this.RowTemplate.CreateSelectableListRows(rowCollection, scopedTrinkets, trinkets, languageCode, this.DefaultSelectionExpression, this.BarcodeMatchFields);
            string prompt = await this.Prompt.ResolveToString(trinkets, languageCode);
            return new ListSelectionItem(prompt, this.AutoShow, this.AllowEmpty, this.InlineOption, rowCollection.WithRows(rows), this, await ConditionToHideTemplate.IsTruthy(trinkets), habitat);
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (var item in ConditionToHideTemplate.GetNamesOfUsedVariables())
                yield return item;
            foreach (var item in Prompt.GetNamesOfUsedVariables())
                yield return item;
            foreach (var item in DefaultSelectionExpression.GetNamesOfUsedVariables())
                yield return item;
            foreach (var item in ResultTransformationExpression.GetNamesOfUsedVariables())
                yield return item;
            // RowTemplate and Source are null-tolerant here, while the other templates are
            // enumerated directly. Names are not deduplicated.
            foreach (var item in RowTemplate?.GetNamesOfUsedVariables() ?? Enumerable.Empty<string>())
                yield return item;
            if (!string.IsNullOrEmpty(Source?.RootName))
                yield return Source.RootName;
        }

        /// <summary>
        /// Inside this explicit interface implementation, this.Pack resolves to the inherited Pack
        /// rather than to this method, so the base class's data becomes the parent.
        /// </summary>
        PackingContainer ICanBePacked.Pack(PackingContext context)
        {
            // Barcode field names are joined with semicolons and InlineOption is stored as its
            // enum name. The packed constructor splits the names and parses the enum back, so a
            // field name containing a semicolon would return split in two.
            var packed = new PackedListSelectionItemTemplate
            {
                RowTemplate = context.Pack(this.RowTemplate),
                Multiselect = this.MultiSelect,
                Source = this.Source.ToTypeAndPathString(),
                Prompt = context.Pack(this.Prompt),
                ResultTransformationExpression = this.ResultTransformationExpression?.ToString(),
                AutoShow = this.AutoShow,
                DefaultSelectionExpression = context.Pack(this.DefaultSelectionExpression),
                BarcodeMatchFieldsSemicolonSeparated = this.BarcodeMatchFields.ToString(";"),
                HandlesBarcodesInternally = this.HandlesBarcodesInternally,
                InlineOption = this.InlineOption.ToString(),
                AllowEmpty = this.AllowEmpty
            }
                .WithParent(this.Pack(context));
            return packed;
        }

        public ListSelectionItemTemplate(PackedListSelectionItemTemplate packed, PackingContext context)
            : base(packed.Parent, context)
        {
            this.RowTemplate = packed.RowTemplate.Unpack<ListRowTemplate>(context);
            // MultiSelect is assigned before AllowEmpty, because AllowEmpty falls back to it when
            // the packed data has no value.
            this.MultiSelect = packed.Multiselect;
            this.AutoShow = packed.AutoShow;
            // A missing transformation stays null rather than becoming an empty template. Pack
            // writes it with ToString, and it is parsed back here.
            this.ResultTransformationExpression = packed.ResultTransformationExpression == null ? null : TemplateString.Parse(packed.ResultTransformationExpression);
            this.Source = VariableUsage.ParseWithType(packed.Source);
            this.Prompt = packed.Prompt.Unpack<LocalizedTemplateString>(context);
            this.DefaultSelectionExpression = packed.DefaultSelectionExpression.Unpack<TemplateString>(context);
            // A missing field list gives an empty list, and empty parts from doubled or trailing
            // semicolons are dropped: "code;;sku;" gives code and sku.
            this.BarcodeMatchFields = packed.BarcodeMatchFieldsSemicolonSeparated.IfNotNull(s => s.Value.Split(';').Where(v => !string.IsNullOrEmpty(v)).ToList()).IfNull(() => new List<string>());
            this.HandlesBarcodesInternally = packed.HandlesBarcodesInternally;
            // Data packed without the inline option or allow-empty reads them as the JSON form's
            // first version does: an automatic inline option, and allow-empty from MultiSelect.
            this.InlineOption = packed.InlineOption != null ? ((string)packed.InlineOption).ToEnum<ListSelectionInlineOption>() : ListSelectionInlineOption.Automatic;
            this.AllowEmpty = packed.AllowEmpty?.Value ?? this.MultiSelect;
        }

        /// <summary>
        /// The container already holds unpacked values, so they are taken over as they are, without
        /// the fallbacks the packed constructor applies.
        /// </summary>
        internal ListSelectionItemTemplate(ListSelectionItemTemplateContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            this.RowTemplate = container.RowTemplate;
            this.MultiSelect = container.MultiSelect;
            this.Source = container.Source;
            this.Prompt = container.Prompt;
            this.ResultTransformationExpression = container.ResultTransformationExpression;
            this.AutoShow = container.AutoShow;
            this.AllowEmpty = container.AllowEmpty;
            this.InlineOption = container.InlineOption;
            this.DefaultSelectionExpression = container.DefaultSelectionExpression;
            this.BarcodeMatchFields = container.BarcodeMatchFields;
            this.HandlesBarcodesInternally = container.HandlesBarcodesInternally;
        }
    }
}
