/*
 * Base of every grid column template. It holds the settings all columns share (identity, output
 * name, title, size, size mode, visibility and cell colour) and the abstract members for the
 * runtime column factory and read-only state. It can be built from plain values, from a
 * type-converter container or from its packed form. PackGridColumnTemplate writes that packed
 * form, which subclass Pack methods wrap with their own layers. Enums are packed by name and
 * parsed back with Enum.Parse.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers;
using ElbeRix.Flow.Engine.Model.UI.Grid.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    public abstract class GridColumnTemplate
    {
        internal abstract bool IsReadOnly { get; }

        /// <summary>
        /// Takes the title as plain text and returns the runtime column kind of the subclass.
        /// </summary>
        internal abstract GridColumn CreateColumn(string title);

        protected GridColumnTemplate(Guid identity, string outputName, LocalizedTemplateString title, GridColumnSize size, bool visible, GridColumnSizeMode sizeMode, TemplateString cellColor)
        {
            OutputName = outputName;
            Title = title;
            Size = size;
            Identity = identity;
            IsVisible = visible;
            SizeMode = sizeMode;
            CellColor = cellColor;
        }

        public String OutputName { get; }

        public TemplateString CellColor { get; }

        public Guid Identity { get; }

        internal LocalizedTemplateString Title { get; }

        internal Boolean IsVisible { get; }

        internal GridColumnSize Size { get; }

        /// <summary>
        /// Yields the cell colour names first, then the title names. Duplicates are kept, and
        /// nothing is read until the result is enumerated.
        /// </summary>
        public virtual IEnumerable<String> GetNamesOfUsedVariables()
        {
            foreach (String name in CellColor.GetNamesOfUsedVariables())
            {
                yield return name;
            }
            foreach (String name in Title.GetNamesOfUsedVariables())
            {
                yield return name;
            }
        }

        public GridColumnSizeMode SizeMode { get; }


        protected GridColumnTemplate(GridColumnTemplateContainer packColumnTemplateContainer)
        {
            this.Title = packColumnTemplateContainer.Title;
            this.OutputName = packColumnTemplateContainer.OutputName;
            // Enum.Parse throws on null or on a name that is not a GridColumnSize member.
            this.Size = (GridColumnSize)System.Enum.Parse(typeof(GridColumnSize), packColumnTemplateContainer.Size);
            this.Identity = packColumnTemplateContainer.Identity;
            this.IsVisible = packColumnTemplateContainer.IsVisible;
            this.CellColor = packColumnTemplateContainer.CellColor;
            // An empty or whitespace size mode falls back to Clip, so containers without a size
            // mode still load.
            this.SizeMode = string.IsNullOrWhiteSpace(packColumnTemplateContainer.SizeMode) ? GridColumnSizeMode.Clip : (GridColumnSizeMode)System.Enum.Parse(typeof(GridColumnSizeMode), packColumnTemplateContainer.SizeMode);
        }

        protected GridColumnTemplate(PackedGridColumnTemplate packed, PackingContext context)
        {
            this.Title = context.Unpack<LocalizedTemplateString>(packed.Title);
            this.OutputName = packed.OutputName;
            this.Size = (GridColumnSize)System.Enum.Parse(typeof(GridColumnSize), packed.Size);
            this.Identity = packed.Identity;
            this.IsVisible = packed.IsVisible;
            // A missing packed cell colour becomes TemplateString.Empty rather than null, so
            // GetNamesOfUsedVariables can still read it.
            this.CellColor = packed.CellColor != null ? Unpacker.Unpack<TemplateString>(packed.CellColor, context) : TemplateString.Empty;
            this.SizeMode = string.IsNullOrWhiteSpace(packed.SizeMode) ? GridColumnSizeMode.Clip : (GridColumnSizeMode)System.Enum.Parse(typeof(GridColumnSizeMode), packed.SizeMode);
        }

        protected PackedGridColumnTemplate PackGridColumnTemplate(PackingContext context)
        {
            return new PackedGridColumnTemplate()
            {
                Identity = Identity,
                OutputName = OutputName,
                Title = context.Pack(Title),
                Size = Size.ToString(),
                IsVisible = IsVisible,
                SizeMode = SizeMode.ToString(),
                CellColor = context.Pack(CellColor)
            };
        }
    }
}
