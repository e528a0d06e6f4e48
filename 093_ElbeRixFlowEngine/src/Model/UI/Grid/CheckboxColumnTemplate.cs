/*
 * Describes a grid column of checkboxes. It keeps the input-column settings of its base, creates a
 * CheckboxColumn at runtime, and packs or unpacks itself by wrapping the shared input-column
 * packed form. It adds no state of its own, so every constructor only forwards to the base.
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
    public class CheckboxColumnTemplate : InputColumnTemplate, ICanBePacked, ITypeConvertable
    {
        public CheckboxColumnTemplate(Guid identity, String outputName, LocalizedTemplateString title, Boolean isEditable,
            VariableUsage sourceColumnOrNull, TemplateString defaultValue, GridColumnSize size, Boolean editableForNew, GridColumnSizeMode sizeMode, TemplateString cellColor, ReloadMergeStrategy reloadMergeStrategy)
            : base(identity, outputName, title, isEditable, sourceColumnOrNull, defaultValue, size, true, editableForNew, sizeMode, cellColor, reloadMergeStrategy)
        {
        }

        internal override GridColumn CreateColumn(String title)
        {
            return new CheckboxColumn(this, title);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // The packed object has no fields of its own; it only marks the column kind above the
            // input-column layer.
            return new PackedCheckboxColumnTemplate()
            .WithParent(PackInputColumnTemplate(packingContext));
        }

        public CheckboxColumnTemplate(PackedCheckboxColumnTemplate packed, PackingContext context)
            : base(packed.Parent, context)
        {
        }

        public CheckboxColumnTemplate(InputColumnTemplateContainer parent)
            : base(parent)
        {
        }
    }
}
