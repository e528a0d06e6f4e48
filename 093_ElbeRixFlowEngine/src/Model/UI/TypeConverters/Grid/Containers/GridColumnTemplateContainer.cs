/*
 * Holds the settings shared by grid columns: the output name, a cell color template, a Guid
 * identity, a localized title, a visibility flag and size and size-mode strings. The constructor
 * sets them once, and private setters keep them fixed afterwards.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers
{
    /// <summary>
    /// Implements ITypeConvertable, the type that IJsonTypeConverter.FromJson returns;
    /// InputColumnTemplateContainer builds on this class.
    /// </summary>
    public class GridColumnTemplateContainer : ITypeConvertable
    {
        public GridColumnTemplateContainer(
            string outputName,
            TemplateString cellColor,
            Guid identity,
            LocalizedTemplateString title,
            bool isVisible,
            string size,
            string sizeMode
        )
        {
            OutputName = outputName;
            CellColor = cellColor;
            Identity = identity;
            Title = title;
            IsVisible = isVisible;
            Size = size;
            SizeMode = sizeMode;
        }

        public string OutputName { get; private set; }
        
        public TemplateString CellColor { get; private set; }
        
        public Guid Identity { get; private set; }
        
        public LocalizedTemplateString Title { get; private set; }
        
        public bool IsVisible { get; private set; }
        
        public string Size { get; private set; }
        
        public string SizeMode { get; private set; }
    }
}
