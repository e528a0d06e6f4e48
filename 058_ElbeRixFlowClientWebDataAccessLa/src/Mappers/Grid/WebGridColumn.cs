/*
 * Web-side description of one grid column that WebGridColumnMapper fills from an engine
 * GridColumn.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid
{
    public class WebGridColumn
    {
        public string Code { get; set; }
        public string Title { get; set; }
        public int Ordinal { get; set; }
        public string Type { get; set; }
        public bool IsEditable { get; set; }
        public bool EditableForNew { get; set; }
        public bool IsVisible { get; set; }
        public int Width { get; set; }
        /// <summary>
        /// Holds the engine column's SizeMode as text.
        /// </summary>
        public string SizeMode { get; set; }
    }
}
