/*
 * Describes a grid column of free text: the input-column settings of its base plus a Scannable
 * flag, with a TextColumn created at runtime. Its packed layer carries no fields, so Pack and the
 * packed constructor only pass through to the input-column layer.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers;
using ElbeRix.Flow.Engine.Model.UI.Grid.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Flow.Engine.Text;
using System;

namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    public class TextColumnTemplate : InputColumnTemplate, ICanBePacked, ITypeConvertable
    {
        public TextColumnTemplate(Guid identity, String outputName, LocalizedTemplateString title, Boolean isEditable, VariableUsage sourceColumnOrNull,
            TemplateString defaultValue, GridColumnSize size, Boolean visible, Boolean editableForNew, GridColumnSizeMode sizeMode, TemplateString cellColor, Boolean scannable, ReloadMergeStrategy reloadMergeStrategy)
            : base(identity, outputName, title, isEditable, sourceColumnOrNull, defaultValue, size, visible, editableForNew, sizeMode, cellColor, reloadMergeStrategy)
        {
            Scannable = scannable;
        }

        public Boolean Scannable { get; }

        internal override GridColumn CreateColumn(String title)
        {
            return new TextColumn(this, title);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // The empty packed object still marks the column kind; all values live in the parent
            // layers.
            return new PackedTextColumnTemplate()
            .WithParent(PackInputColumnTemplate(packingContext));
        }

        public TextColumnTemplate(PackedTextColumnTemplate packed, PackingContext context)
            : base(packed.Parent, context)
        {
        }

        public TextColumnTemplate(Boolean scannable, InputColumnTemplateContainer parent)
            : base(parent)
        {
            // Scannable comes in as an argument; all other values are read from the container by
            // the base constructor.
            Scannable = scannable;
        }
    }
}
