/*
 * A list row that can be selected and matched against scanned barcodes. It keeps no selection
 * state itself: IsSelected reads and writes through the owning container by RowIndex. Scan fields
 * map a field name to this row's value for barcode matching. When restored, the row takes its
 * container from the top of the PackingContext, so the owning collection must push itself before
 * its rows are unpacked.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;
using System.Linq;
using ElbeRix.Framework.Localization;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{


    public class SelectableListRow : ListRow, ICanBePacked, ITypeConvertable
    {

        private readonly ISelectableListRowContainer container;
        private readonly IReadOnlyDictionary<string,string> scanFields;

        public SelectableListRow(ISelectableListRowContainer container,
            int rowIndex, string largeText, string smallText, string style, string groupText,
            IReadOnlyDictionary<string,string> scanFields) : base(rowIndex, largeText, smallText, style,groupText)

        {
            this.container = container;
            this.scanFields = scanFields;
        }

         internal IReadOnlyDictionary<string,string> ScanFields { get { return scanFields; } }

        public bool IsSelected
        {
            get
            {
                // Without a container, a row reports itself unselected and the setter below does
                // nothing.
                return container != null && container.IsListRowSelected(RowIndex);
            }
            set
            {
                container?.SetListRowSelected(RowIndex, value);
            }

        }

        internal bool MatchesBarcode(string barcode,string field)
        {
            // Uses exact, case-sensitive string equality; field must be a key of scanFields.
            return scanFields[field].Equals(barcode);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Copies the scan fields into a new Dictionary, so the packed form does not share the
            // row's map.
            return new PackedSelectableListRow()
            {
                ScanFieldValues = scanFields.ToDictionary(p => p.Key, p => p.Value),
            }.WithParent(base.Pack(packingContext));
        }

        public SelectableListRow(PackedSelectableListRow packed, PackingContext context) : base(packed.Parent, context)
        {
            // Missing scan fields restore as an empty map, so ScanFields is not null after this
            // constructor.
            if (packed.ScanFieldValues != null)
                 scanFields = packed.ScanFieldValues.Thing;
            else
                scanFields = new Dictionary<string,string>();
            container = context.Peek<ISelectableListRowContainer>();
        }

        internal SelectableListRow(SelectableListRowContainer container,PackingContext context):base(container.Parent,context)
        {
            if (container.ScanFieldValues != null)
                 scanFields = container.ScanFieldValues;
            else
                scanFields = new Dictionary<string,string>();
                this.container = context.Peek<ISelectableListRowContainer>();
        }
    }
}
