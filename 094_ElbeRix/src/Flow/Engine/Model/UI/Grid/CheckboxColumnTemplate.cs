/*
 * Describes a checkbox column in an input grid, which is always visible and adds nothing beyond
 * the input-column settings. Packing wraps the input-column container in an empty checkbox
 * container, and unpacking hands that parent straight to the base.
 */
namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    using System;
    using Framework.Serialization;
    using ElbeRix.Flow.Engine.Model.UI.Grid.Packed;
    using Runtime.UI.Grid;
    using Text;
    using Variables;
    using Runtime;

    public class CheckboxColumnTemplate : InputColumnTemplate, ICanBePacked
    {
        /// <summary>
        /// Passes true for visibility, so a checkbox column cannot be created hidden.
        /// </summary>
        public CheckboxColumnTemplate(Guid identity, string outputName, LocalizedTemplateString title, bool isEditable, VariableUsage sourceColumnOrNull,
            TemplateString defaultValue, GridColumnSize size, bool editableForNew, GridColumnSizeMode sizeMode, TemplateString rowColor)
            : base(identity, outputName, title, isEditable, sourceColumnOrNull, defaultValue, size, true, editableForNew, sizeMode, rowColor)
        {
        }

        internal override Runtime.UI.Grid.GridColumn CreateColumn(ITrinketSpace trinkets, string languageCode)
        {
            return new CheckboxColumn(this, languageCode, trinkets);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // The checkbox container itself carries no fields; all data sits in its parent.
            return new PackedCheckboxColumnTemplate().WithParent(this.PackInputColumnTemplate(packingContext));
        }

        public CheckboxColumnTemplate(PackedCheckboxColumnTemplate packed, PackingContext context) : base(packed.Parent, context)
        {
        }
    }
}
