/*
 * Maps an engine grid row to a web row. The row's id, state, selection and upper-cased style are
 * copied first. Each cell of the row is then passed through the injected cell mappers that accept
 * it, so the kinds of cell the web row can hold depend on which cell mappers are registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid
{
    public class WebGridRowMapper : IMapper<GridRow, WebGridRow>
    {
        /// <summary>
        /// The injected set of cell mappers. It is searched once for every cell of every row.
        /// </summary>
        private readonly IEnumerable<IMapper<GridCell, WebGridCell>> cellMappers; 

        public WebGridRowMapper(IEnumerable<IMapper<GridCell, WebGridCell>> cellMappers)
        {
            if (cellMappers == null)
            {
                throw new ArgumentNullException("cellMappers");
            }

            this.cellMappers = cellMappers;
        }

        public bool ShouldMapFrom(GridRow @from)
        {
            throw new NotImplementedException();
        }

        public bool ShouldMapTo(WebGridRow to)
        {
            throw new NotImplementedException();
        }

        public WebGridRow MapFrom(GridRow from)
        {
            // The style is upper-cased the same way the check box cell mapper upper-cases its
            // color.
            var result = new WebGridRow 
            {
                Id = from.Identifier.ToString(),
                State = from.State,
                IsSelected = from.IsSelected,
                Style = from.Style.ToUpper()
            };
            
            foreach (var cell in from)
            {
                // Every mapper whose ShouldMapFrom accepts the cell adds a result. A cell that no
                // mapper accepts is left out of the web row, and a cell that two mappers accept
                // appears twice.
                foreach (var mapper in cellMappers.Where(mapper => mapper.ShouldMapFrom(cell)))
                {
                    result.Cells.Add(mapper.MapFrom(cell));
                }
            }

            return result;
        }

        public void MapTo(WebGridRow @from, GridRow to)
        {
            throw new NotImplementedException();
        }
    }
}
