/*
 * Models a list-selection input whose prompt, rows with their selection state, and auto-show flag
 * are fixed at construction or unpacking, while multi-select, barcode handling and the output
 * source come from the template. A scanned value is matched against the rows one template field at
 * a time. Output is read from the template's source table using the selected row indices: several
 * records in multi-select mode, otherwise one record that may be reshaped by the template's
 * transformation expression. Packing and the unpacking constructor carry the prompt, the rows and
 * the flag through a round trip.
 */
using System;
using System.Linq;
using ElbeRix.Framework.Util.Monads;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class ListSelectionItem : InputInteractionItem, ICanBePacked
    {
        bool autoShow;

        SelectableListRowCollection rows;

        string prompt;
        public ListSelectionItem(string prompt, bool autoShow, SelectableListRowCollection rows, ListSelectionItemTemplate template, IInteractionItemHabitat habitat) : base(template, habitat)
        {
            Rows = rows;
            Prompt = prompt;
            AutoShow = autoShow;
        }

        public bool AutoShow
        {
            get { return autoShow; }
            private set { autoShow = value; }
        }

        public new ListSelectionItemTemplate Template
        {
            get { return (ListSelectionItemTemplate) base.Template; }
        }

        public SelectableListRowCollection Rows
        {
            get { return rows; }
            private set { rows = value; }
        }

        public bool MultiSelect
        {
            get { return Template.MultiSelect; }
        }

        public string Prompt
        {
            get { return prompt; }
            private set { prompt = value; }
        }

        public bool HandlesScanning
        {
            get { return Template.HandlesBarcodesInternally; }
        }

        /// <summary>
        /// Fields are tried lazily in template order, and the first field with any matching row
        /// wins. For fields A then B, where no row matches A and two rows match B, the result is B
        /// with those two rows, and later fields are not tested.
        /// </summary>
        public ListMatchResult MatchScannedValue(string scannedValue)
        {
            if (!HandlesScanning)
                return ListMatchResult.None();

            var rowsByField = from f in Template.BarcodeMatchFields
                              select new {Field = f, Rows = Rows.Where(r => r.MatchesBarcode(scannedValue, f))};

            var first = rowsByField.FirstOrDefault(x => x.Rows.Any());

            return first.IfNotNull(x => new ListMatchResult(x.Field, x.Rows)).IfNull(() => ListMatchResult.None());
        }

        public override bool IsOutputAvailable
        {
            // In multi-select mode an empty selection still counts as output; single-select needs
            // at least one selected index.
            get { return MultiSelect || Rows.SelectedIndices.Any(); }
        }

        public override bool IsOutputAcceptable
        {
            get { return IsOutputAvailable; }
        }

        protected override Trinket ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            var table = Template.Source.ResolveTrinket(trinkets).Convert<TableTrinket>();

            if (Template.MultiSelect)
                return table.GetRecords(Rows.SelectedIndices);

            // Single-select uses the first selected index; First throws when nothing is selected,
            // which is the case IsOutputAvailable reports as unavailable.
            RecordTrinket record = table.GetRecord(Rows.SelectedIndices.First());

            // The transformation runs only on this single-select path, resolved in a space that
            // chains the selected record with the outer trinkets.
            if (!TemplateString.IsNullOrEmpty(Template.ResultTransformationExpression))
                return Template.ResultTransformationExpression.ResolveToTrinket(new RecordTrinketSpace(record).Chain(trinkets));

            return record;
        }

        /// <summary>
        /// AutoShow is packed too; data packed without it unpacks with AutoShow false.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedListSelectionItem
            {
                Prompt = Prompt,
                Rows = Packer.Pack(Rows, packingContext),
                AutoShow = AutoShow
            }.WithParent(base.Pack(packingContext));
        }

        public ListSelectionItem(PackedListSelectionItem packed, PackingContext context) : base(packed.Parent, context)
        {
            // The item stays on the context until Pop, so the rows unpacked in between can reach
            // it.
            context.Push(this);

            Prompt = packed.Prompt;
            Rows = Unpacker.Unpack<SelectableListRowCollection>(packed.Rows, context);
            AutoShow = packed.AutoShow;

            context.Pop<ListSelectionItem>();
        }
    }
}
