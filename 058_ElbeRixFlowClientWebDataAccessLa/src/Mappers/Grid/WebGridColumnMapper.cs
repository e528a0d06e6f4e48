/*
 * Builds a WebGridColumn from an engine GridColumn. It copies the title, ordinal and visibility
 * straight across and hands width, editability, the editable-for-new flag and the type name to
 * four helper mappers that the constructor receives. Only MapFrom does work here. Callers
 * therefore reach this mapper directly for columns rather than through the ShouldMapFrom and
 * ShouldMapTo checks.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid
{
    public class WebGridColumnMapper : IMapper<GridColumn, WebGridColumn>
    {
        private readonly WebGridColumnTypeMapper webGridColumnTypeMapper;
        private readonly WebGridColumnEditableMapper webGridColumnEditableMapper;
        private readonly WebGridColumnEditableForNewMapper webGridColumnEditableForNewMapper;
        private readonly WebGridColumnSizeMapper webGridColumnSizeMapper;

        /// <summary>
        /// Stores the four helper mappers for use by MapFrom.
        /// </summary>
        public WebGridColumnMapper(
            WebGridColumnTypeMapper webGridColumnTypeMapper,
            WebGridColumnEditableMapper webGridColumnEditableMapper,
            WebGridColumnSizeMapper webGridColumnSizeMapper,
            WebGridColumnEditableForNewMapper webGridColumnEditableForNewMapper)
        {
            // A missing editable mapper or size mapper fails here, at construction, rather than at
            // the first column mapped.
            if (webGridColumnEditableMapper == null)
            {
                throw new ArgumentNullException("webGridColumnEditableMapper");
            }


            if (webGridColumnSizeMapper == null)
            {
                throw new ArgumentNullException("webGridColumnSizeMapper");
            }

            this.webGridColumnEditableMapper = webGridColumnEditableMapper;
            this.webGridColumnSizeMapper = webGridColumnSizeMapper;
            this.webGridColumnTypeMapper = webGridColumnTypeMapper;
            this.webGridColumnEditableForNewMapper = webGridColumnEditableForNewMapper;
        }

        public bool ShouldMapFrom(GridColumn from)
        {
            throw new NotImplementedException();
        }

        public bool ShouldMapTo(WebGridColumn to)
        {
            throw new NotImplementedException();
        }

        public WebGridColumn MapFrom(GridColumn from)
        {
            // The code comes from the ordinal alone, so ordinal 3 gives "code3". Two columns with
            // the same ordinal therefore share a code. A hidden column gets width 0 from the size
            // mapper, whatever its Size is.
            return new WebGridColumn
                       {
                           Code = string.Format("code{0}", from.Ordinal),
                           Title = from.Title,
                           Ordinal = from.Ordinal,
                           IsVisible = from.IsVisible,
                           Width = webGridColumnSizeMapper.Map(from),
                           IsEditable = webGridColumnEditableMapper.Map(from),
                           EditableForNew = webGridColumnEditableForNewMapper.Map(from),
                           Type = webGridColumnTypeMapper.Map(from),
                           SizeMode = from.SizeMode.ToString()
                       };
        }

        public void MapTo(WebGridColumn from, GridColumn to)
        {
            throw new NotImplementedException();
        }
    }
}
