/*
 * Describes a read-only grid column whose cell value comes from a template string and which lists
 * the identities of the columns it depends on. Packing stores the template as text and the
 * identities as a list, and unpacking parses the text back and copies the list into an array.
 */
namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Framework.Serialization;
    using ElbeRix.Flow.Engine.Model.UI.Grid.Packed;
    using Runtime;
    using Runtime.UI.Grid;
    using Text;

    public class ComputedColumnTemplate : GridColumnTemplate, ICanBePacked
    {
        public ComputedColumnTemplate(Guid identity, string outputName, LocalizedTemplateString title, TemplateString valueTemplate, IEnumerable<Guid> dependencyColumnIdentities, GridColumnSize size, bool visible, GridColumnSizeMode sizeMode, TemplateString cellColor)
            : base(identity, outputName, title, size, visible, sizeMode, cellColor)
        {
            this.ValueTemplate = valueTemplate;
            // ToArray takes a snapshot of the identities, so the caller's sequence can change
            // afterwards without effect.
            this.DependencyColumnIdentities = dependencyColumnIdentities.ToArray();
        }

        internal override bool IsReadOnly
        {
            get
            {
                // Always read-only, because the cell value is produced from ValueTemplate rather
                // than entered.
                return true;
            }
        }

        public TemplateString ValueTemplate { get; private set; }

        public IEnumerable<Guid> DependencyColumnIdentities { get; private set; }

        internal override Runtime.UI.Grid.GridColumn CreateColumn(ITrinketSpace trinkets, string languageCode)
        {
            return new ComputedColumn(this, languageCode, trinkets);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // ValueTemplate is written through ToString and read back with TemplateString.Parse,
            // so the two must stay inverse to each other.
            return
                new PackedComputedColumnTemplate()
                {
                    DependencyColumnIdentities = this.DependencyColumnIdentities.ToList(),
                    ValueTemplate = this.ValueTemplate.ToString()
                }.WithParent(this.PackGridColumnTemplate(packingContext));
        }

        public ComputedColumnTemplate(PackedComputedColumnTemplate packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            // Reads the list held in the packed object and copies it into an array.
            this.DependencyColumnIdentities = packed.DependencyColumnIdentities.Thing.ToArray();
            this.ValueTemplate = TemplateString.Parse(packed.ValueTemplate);
        }
    }
}
