/*
 * Base for grid column templates, holding the settings shared by all columns: identity, output
 * name, title, size, visibility, size mode and cell color. Subclasses supply the runtime column
 * and the read-only rule. PackGridColumnTemplate and the protected unpacking constructor convert
 * these fields to and from PackedGridColumnTemplate, with enums stored as their names.
 */
namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    using System;
    using Framework.Serialization;
    using ElbeRix.Flow.Engine.Model.UI.Grid.Packed;
    using Runtime;
    using Runtime.UI.Grid;
    using Text;

    public abstract class GridColumnTemplate
    {
        protected GridColumnTemplate(Guid identity, string outputName, LocalizedTemplateString title, GridColumnSize size, bool visible, GridColumnSizeMode sizeMode, TemplateString cellColor)
        {
            this.OutputName = outputName;
            this.Title = title;
            this.Size = size;
            this.Identity = identity;
            this.IsVisible = visible;
            this.SizeMode = sizeMode;
            this.CellColor = cellColor;
        }

        public string OutputName { get; private set; }

        public TemplateString CellColor { get; private set; }

        public Guid Identity { get; private set; }

        internal LocalizedTemplateString Title { get; private set; }

        internal bool IsVisible { get; private set; }

        internal GridColumnSize Size { get; private set; }

        public GridColumnSizeMode SizeMode { get; private set; }

        /// <summary>
        /// Each subclass builds its own runtime column from the current trinkets and language.
        /// </summary>
        internal abstract GridColumn CreateColumn(ITrinketSpace trinkets, string languageCode);

        /// <summary>
        /// Derived columns decide editability: computed columns always return true, and input
        /// columns follow IsEditable.
        /// </summary>
        internal abstract bool IsReadOnly { get; }

        protected GridColumnTemplate(PackedGridColumnTemplate packed, PackingContext context)
        {
            this.Title = context.Unpack<LocalizedTemplateString>(packed.Title);
            this.OutputName = packed.OutputName;
            // Unlike SizeMode, Size has no fallback, so Enum.Parse throws if the packed name is
            // missing or unknown.
            this.Size = (GridColumnSize)Enum.Parse(typeof(GridColumnSize), packed.Size, false);
            this.Identity = packed.Identity;
            this.IsVisible = packed.IsVisible;
            // A missing cell color becomes TemplateString.Empty rather than null.
            this.CellColor = packed.CellColor != null ? Unpacker.Unpack<TemplateString>(packed.CellColor, context) : TemplateString.Empty;
            // A null, empty or whitespace size mode becomes Clip; otherwise the name must match
            // exactly, because the parse is case-sensitive.
            this.SizeMode = StringAssistant.IsNullOrWhiteSpace(packed.SizeMode) ? GridColumnSizeMode.Clip : (GridColumnSizeMode)Enum.Parse(typeof(GridColumnSizeMode), packed.SizeMode, false);
        }

        /// <summary>
        /// Enum values are written with ToString, which is the form the case-sensitive parse in the
        /// unpacking constructor expects.
        /// </summary>
        protected PackedGridColumnTemplate PackGridColumnTemplate(PackingContext context)
        {
            return new PackedGridColumnTemplate()
            {
                Identity = this.Identity,
                OutputName = this.OutputName,
                Title = context.Pack(this.Title),
                Size = this.Size.ToString(),
                IsVisible = this.IsVisible,
                SizeMode = this.SizeMode.ToString(),
                CellColor = context.Pack(this.CellColor)
            };
        }
    }
}
