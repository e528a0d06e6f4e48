/*
 * Describes a read-only grid column whose value comes from a template string and which names, by
 * identity, the columns it depends on. Three constructors fill the same three extra fields: one
 * from direct arguments, one from a type-converter container and one from the packed form. Pack
 * writes that packed form as a dependency list, template text and Scannable flag above the shared
 * column layer. The variables a column uses are those of the base plus those in the value
 * template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.UI.Grid.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers;

namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    public class ComputedColumnTemplate : GridColumnTemplate, ICanBePacked, ITypeConvertable
    {
        public ComputedColumnTemplate(Guid identity, String outputName, LocalizedTemplateString title,
            TemplateString valueTemplate,
            IEnumerable<Guid> dependencyColumnIdentities, GridColumnSize size, bool visible, GridColumnSizeMode sizeMode, TemplateString cellColor, Boolean scannable)
            : base(identity, outputName, title, size, visible, sizeMode, cellColor)
        {
            ValueTemplate = valueTemplate;
            Scannable = scannable;
            // ToArray copies the sequence once, so later changes to the caller's collection don't
            // show here; a null sequence throws.
            DependencyColumnIdentities = dependencyColumnIdentities.ToArray();
        }

        /// <summary>
        /// Fixed to true: a computed value is never edited in the grid.
        /// </summary>
        internal override Boolean IsReadOnly => true;

        public TemplateString ValueTemplate { get; }

        public Boolean Scannable { get; }

        public IEnumerable<Guid> DependencyColumnIdentities { get; }

        internal override GridColumn CreateColumn(String title)
        {
            return new ComputedColumn(this, title);
        }

        public override IEnumerable<String> GetNamesOfUsedVariables()
        {
            foreach (String name in base.GetNamesOfUsedVariables())
            {
                yield return name;
            }
            // These names are yielded after the base names, and duplicates are not removed.
            // Enumeration is lazy, so ValueTemplate is read only when the caller iterates.
            foreach (String name in ValueTemplate.GetNamesOfUsedVariables())
            {
                yield return name;
            }
        }

        public ComputedColumnTemplate(TemplateString valueTemplate, IEnumerable<Guid> dependencyColumnIdentities, Boolean scannable, GridColumnTemplateContainer parent)
            : base(parent)
        {
            ValueTemplate = valueTemplate;
            Scannable = scannable;
            DependencyColumnIdentities = dependencyColumnIdentities.ToArray();
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedComputedColumnTemplate()
            {
                DependencyColumnIdentities = DependencyColumnIdentities.ToList(),
                ValueTemplate = ValueTemplate.ToString(),
                Scannable = Scannable
            }
            .WithParent(PackGridColumnTemplate(packingContext));
        }

        public ComputedColumnTemplate(PackedComputedColumnTemplate packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            DependencyColumnIdentities = packed.DependencyColumnIdentities.Thing.ToArray();
            ValueTemplate = TemplateString.Parse(packed.ValueTemplate);
            // Data packed without Scannable reads it as false.
            Scannable = packed.Scannable;
        }
    }
}
