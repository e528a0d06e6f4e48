/*
 * Connects a calendar item to the generic grid machinery, so that the grid's rows are filtered to
 * the selected day, and it answers calendar-specific queries about day bounds, colours, blurbs and
 * read-only or blocked days. The selected date lives on the item, and every change goes through
 * SetSelectedDaySynchronously, which also recalculates blurbs and resets the grid filter. Row
 * edits made through cell selectors, DeleteRow and AddRow each refresh the item's cached day
 * entries and blurbs. They then publish on the calendar's own publisher so listeners can redraw.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Framework.Util;


namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    /// <summary>
    /// Day-level lookups that can fail go through TryAsyncValue with a fallback: no style for
    /// colours, and true for read-only and blocked checks.
    /// </summary>
    public class CalendarBridge : GridBridge, ICalendarQuerist, ICalendarMutator
    {
        private readonly CalendarItem _item;
        private readonly IPublisher _dataChangePublisher;

        private readonly StyleTemplateToColorCodeConverter _styleConverter =
            new StyleTemplateToColorCodeConverter(new StrongItemStyleToColorConverter());

        /// <summary>
        /// The base grid gets no publisher, and this class publishes its own data changes instead.
        /// The constructor applies the item's current date at once, so the grid is filtered from
        /// the start.
        /// </summary>
        public CalendarBridge(CalendarItem item, Guid executionId, Action valueChangedAction, 
            IExceptionCatcher exceptionCatcher, Values.ColorCode buttonColorCode, IPublisher dataChangePublisher) :
            base(item, executionId, valueChangedAction, exceptionCatcher, buttonColorCode, Actually.No<IPublisher>())
        {
            _item = item;
            _dataChangePublisher = dataChangePublisher;

            SetSelectedDaySynchronously(Day.FromDateTime(_item.SelectedDate));
        }

        public override bool SupportsScanning()
        {
            return false;
        }

        /// <summary>
        /// When AllowAdd is false, the read-only check is skipped and the result is false.
        /// </summary>
        public override async ValueTask<bool> AllowAddEnabled()
        {
            var allowAdd = _item.AllowAdd;
            if (allowAdd)
            {
                allowAdd = !await _item.IsReadOnlyDay(_item.SelectedDate);
            }

            return allowAdd;
        }

        public ValueTask<string> LargeTextOfRow(GridRowId rowId)
        {
            return _item.GetLargeItemText(_item.Rows[rowId]);
        }

        public bool HasBlurbs()
        {
            return _item.HasBlurbs;
        }

        public async ValueTask<int> NumberOfDayBlurbs()
        {
            return (await _item.GetBlurbs()).Count;
        }

        public Day SelectedDay()
        {
            return Day.FromDateTime(_item.SelectedDate);
        }

        public Task SetSelectedDay(Day day)
        {
            // The change runs through the base class's AsyncAction rather than directly on the
            // caller.
            return AsyncAction(() => {
                SetSelectedDaySynchronously(day);
            });
        }

        /// <summary>
        /// The filter lambda reads _item.SelectedDate each time it runs, instead of capturing the
        /// day argument, so it always follows the date stored on the item.
        /// </summary>
        private void SetSelectedDaySynchronously(Day day)
        {
            _item.SelectedDate = day.ToDateTime();

            _item.RecalculateBlurbs();
            ChangeExternalFilter(
                new Predicate<GridRow>(row => _item.RowIsInDay(row, _item.SelectedDate)).ToSome());
        }

        public ValueTask<string> SmallTextOfRow(GridRowId rowId)
        {
            return _item.GetSmallItemText(_item.Rows[rowId]);
        }

        /// <summary>
        /// Blurbs are key/value pairs, with the Value as text and the Key as title. The index must
        /// be below NumberOfDayBlurbs, or the indexer throws.
        /// </summary>
        public async ValueTask<string> TextOfDayBlurb(int index)
        {
            return (await _item.GetBlurbs())[index].Value;
        }

        public async ValueTask<string> TitleOfDayBlurb(int index)
        {
            return (await _item.GetBlurbs())[index].Key;
        }

        public IMaybe<Values.ColorCode> ColorOfRow(GridRowId rowId)
        {
            var style = _item.Rows[rowId].Style;
            return _styleConverter.Get(style);
        }

        /// <summary>
        /// With no start date, the lower bound falls back to 1 January 1980.
        /// </summary>
        public Day MinDay()
        {
            if (_item.StartDate == null)
            {
                return new Day(1980, 1, 1);
            }

            return Day.FromDateTime(_item.StartDate.Value);
        }

        /// <summary>
        /// With no end date, the upper bound falls back to 1 January 2200.
        /// </summary>
        public Day MaxDay()
        {
            if (_item.EndDate == null)
            {
                return new Day(2200, 1, 1);
            }

            return Day.FromDateTime(_item.EndDate.Value);
        }

        public async ValueTask<IMaybe<Values.ColorCode>> ColorForDay(Day day)
        {
            var theStyle = await _item.TryAsyncValue(
                c => c.GetUnderlineStyleForDay(day.ToDateTime()), string.Empty);
       
            return _styleConverter.Get(theStyle);
        }

        public bool HasRowsForDay(Day day)
        {
            return _item.DayHasRows(day.ToDateTime());
        }

        /// <summary>
        /// Returns true when the day is NOT read-only, which is what IsRowEditable needs.
        /// </summary>
        private async ValueTask<bool> IsEditableDay(DateTime dt)
        {
            return !await _item.IsReadOnlyDay(dt);
        }

        /// <summary>
        /// A row without a date is never editable. A dated row is editable only when its day is not
        /// read-only.
        /// </summary>
        protected override ValueTask<bool> IsRowEditable(GridRowId rowId)
        {
            var result = _item.DateForRow(_item.Rows[rowId])
                .Select(IsEditableDay)
                .Otherwise(new ValueTask<bool>(false));
        
            return result;
        }

        /// <summary>
        /// The update callback is wrapped so that cached day entries and blurbs are refreshed, and
        /// a change is published, before the caller's own callback runs.
        /// </summary>
        public override Task<IGridCellSelector> SelectorForCell(GridRowId rowId, 
            int columnIndex, Func<Task> valueUpdateAction, 
            ISubscribable refreshValueSubscribable, ILoadMask loadMask)
        {
            return base.SelectorForCell(rowId, columnIndex, () => {
                _item.UpdateCachedDayEntries();

                _item.RecalculateBlurbs();
                _dataChangePublisher.Publish();
                return valueUpdateAction();
            }, refreshValueSubscribable, loadMask);
        }

        public override void DeleteRow(GridRowId rowId)
        {
            base.DeleteRow(rowId);

            _item.RecalculateBlurbs();

            _item.UpdateCachedDayEntries();
            _dataChangePublisher.Publish();
        }

        /// <summary>
        /// After the base adds the row, its first cell is set to the selected day, so a new row
        /// appears on the day being viewed.
        /// </summary>
        public override async Task AddRow(GridRowId rowId)
        {
            await base.AddRow(rowId);

            // We know the first cell is a DateTimeCell
            await _item.Rows[rowId][0].AsText().SetValue(
                new ElbeRix.Flow.Engine.Runtime.Data.DateTimeTrinket(SelectedDay().ToDateTime()).ToString());

            _item.RecalculateBlurbs();

            _item.UpdateCachedDayEntries();
            _dataChangePublisher.Publish();
        }

        /// <summary>
        /// If the lookup fails, the day is treated as read-only, because true is the fallback.
        /// </summary>
        public async ValueTask<bool> IsReadOnlyDay(Day day)
        {
            return await _item.TryAsyncValue(async c => await c.IsReadOnlyDay(day.ToDateTime()), true);
        }

        public async ValueTask<IMaybe<Values.ColorCode>> AsteriskStyleForDay(Day day)
        {
            var theStyle = await _item.TryAsyncValue(
                c => c.GetStarringStyleForDay(day.ToDateTime()), string.Empty);

            return _styleConverter.Get(theStyle);
        }

        /// <summary>
        /// If the lookup fails, the day is treated as blocked.
        /// </summary>
        public async ValueTask<bool> IsBlockedDay(Day day)
        {
            return await _item.TryAsyncValue(
                async c => await c.IsBlockedDay(day.ToDateTime()), true);
        }
    }
}
