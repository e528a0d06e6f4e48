/*
 * Extends the common grid column settings with input-specific ones: whether the column is
 * editable, whether it is editable for new rows, a source column name, a default value template
 * and a reload merge strategy.
 */
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers
{
    public class InputColumnTemplateContainer : GridColumnTemplateContainer
    {
        /// <summary>
        /// The parent container's seven values are passed to the base constructor, so this object
        /// shares their references instead of keeping the parent itself; a null parent throws
        /// NullReferenceException before any property is set.
        /// </summary>
        public InputColumnTemplateContainer(
            bool isEditable,
            bool editableForNew,
            string sourceColumnOrNull,
            TemplateString defaultValue,
            ReloadMergeStrategy reloadMergeStrategy,
            GridColumnTemplateContainer parent
        ) : base(
            parent.OutputName,
            parent.CellColor,
            parent.Identity,
            parent.Title,
            parent.IsVisible,
            parent.Size,
            parent.SizeMode
        )
        {
            IsEditable = isEditable;
            EditableForNew = editableForNew;
            SourceColumnOrNull = sourceColumnOrNull;
            DefaultValue = defaultValue;
            ReloadMergeStrategy = reloadMergeStrategy;
        }

        public bool IsEditable { get; private set; }

        public bool EditableForNew { get; private set; }
        
        public string SourceColumnOrNull { get; private set; }
        
        public TemplateString DefaultValue { get; private set; }
        
        public ReloadMergeStrategy ReloadMergeStrategy { get; private set; }
    }
}
