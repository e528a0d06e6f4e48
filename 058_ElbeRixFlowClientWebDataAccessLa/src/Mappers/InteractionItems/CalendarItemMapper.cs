/*
 * Turns a calendar item, whose rows and columns form a grid, into a calendar web control and
 * writes the client's row selection back. MapFrom collects the identifiers of selected rows, maps
 * each column through the column mapper with the first one hidden, maps the visible rows, and asks
 * WebCalendarMapper for the calendar part using the selected date. MapTo clears every selection on
 * the item and then selects each identifier the client returned. The constructor requires all
 * three collaborators and throws ArgumentNullException for any that is null.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Calendar;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class CalendarItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private readonly WebCalendarMapper webCalendarMapper;
        private const string type = "calendar";
        private readonly IMapper<GridColumn, WebGridColumn> webGridColumnMapper;
        private readonly IMapper<GridRow, WebGridRow> webGridRowMapper;

        public CalendarItemMapper(
            IMapper<GridColumn, WebGridColumn> webGridColumnMapper,
            IMapper<GridRow, WebGridRow> webGridRowMapper,
            WebCalendarMapper webCalendarMapper)
        {
            this.webCalendarMapper = webCalendarMapper ?? throw new ArgumentNullException(nameof(webCalendarMapper));
            this.webGridColumnMapper = webGridColumnMapper ?? throw new ArgumentNullException(nameof(webGridColumnMapper));
            this.webGridRowMapper = webGridRowMapper ?? throw new ArgumentNullException(nameof(webGridRowMapper));
        }

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var calendar = (CalendarItem) from;
            var selectedRowGuids = new List<string>();
            // Reads AllRows rather than VisibleRows, so a selected row that is currently hidden
            // still keeps its identifier in SelectedRowGuids.
            foreach (var row in calendar.Rows.AllRows)
            {
                if (row.IsSelected)
                {
                    selectedRowGuids.Add(row.Identifier.ToString());
                }
            }
            
            var webCalendar = new CalendarControl
            {
                Type = type,
                Prompt = calendar.Prompt,
                AllowAdd = calendar.AllowAdd,
                AllowDelete = calendar.AllowDelete,
                SelectedRowGuids = selectedRowGuids,
                MultiSelect = calendar.MultiSelect,
                IsSelectable = calendar.IsSelectable
            };
            
            for (int i = 0; i < calendar.Columns.Count; i++)
            {
                GridColumn column = calendar.Columns[i];
                WebGridColumn webGridColumn = this.webGridColumnMapper.MapFrom(column);

                // The first column is still sent but marked invisible; with three columns A, B and
                // C, only B and C are shown.
                if (i == 0)
                {
                    webGridColumn.IsVisible = false;
                }

                webCalendar.Columns.Add(webGridColumn);
            }
            
            // Only visible rows are mapped, while the selection list above covers all rows.
            foreach (GridRow row in calendar.Rows.VisibleRows)
            {
                webCalendar.Rows.Add(this.webGridRowMapper.MapFrom(row));
            }
            
            webCalendar.Calendar = webCalendarMapper.Map(calendar, calendar.SelectedDate);
            
            return webCalendar;
        }

        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            var calendar = (CalendarItem) to;
            var webCal = (CalendarControl) from;

            // Clearing first makes the client's list the complete new selection, so any row absent
            // from it ends up unselected.
            calendar.Rows.ClearAllSelection();

            // Guid.Parse throws FormatException for any entry that is not a GUID, and by then the
            // earlier selection has already been cleared.
            webCal.SelectedRowGuids.ForEach(id => calendar.Rows.SetSelection(Guid.Parse(id), true));
        }

        public bool ShouldMapFrom(InteractionItem from)
        {
            // Exact type test, so a subclass of CalendarItem does not match here.
            return from.GetType() == typeof(CalendarItem);
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            // An exact type match, mirroring ShouldMapFrom.
            return to.GetType() == typeof(CalendarControl);
        }
    }
}
