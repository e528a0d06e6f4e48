/*
 * Shows an inbox as a RecyclerView list of task rows and category header rows, optionally preceded
 * by a calendar row at position 0. Whether the calendar is shown decides ItemCount, ItemPosition
 * and IsCalendar, so every change to that flag is reported to the RecyclerView as an insert or
 * removal at index 0. ResourceIdForPosition picks a layout for each position, Create wraps the
 * inflated view and BindTyped fills it. Day picks in the calendar update the stored selected day
 * and go to the day listener, and task taps go to the task listener. ReplaceItems swaps the list
 * and the calendar info, and refreshes the calendar row only when the info is not equivalent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Google.Android.Material.Chip;
using ElbeRix.Droid.CalendarControl;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Resources.Strings;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Inboxes
{
    internal class InboxAdapter : RecyclerViewAdapter<DisposalBagRecyclerViewHolder>
    {
        private readonly IIconResolver _iconResolver;
        /// <summary>
        /// Each entry is either a task or a category; when the calendar is visible an entry's index
        /// is its adapter position minus one.
        /// </summary>
        private IReadOnlyList<IEither<InboxTask, InboxCategory>> _items;
        
        private bool _calendarVisible;
        /// <summary>
        /// Kept while the calendar is hidden, so the last picked day comes back when it is shown
        /// again.
        /// </summary>
        private DateTime _selectedDay;
        private ITaskCalendarInfo _taskCalendarInfo;
        private readonly IDayCalendarClickListener _calendarClickListener;
        private readonly IInboxTaskClickListener _inboxTaskOnClickListener;
        private readonly IInboxStrings _inboxStrings;
        private readonly IColorMixer _colorMixer;

        public InboxAdapter(IReadOnlyList<IEither<InboxTask, InboxCategory>> items, 
            bool showCalendar, 
            DateTime selectedDay,
            IIconResolver iconResolver, 
            IDayCalendarClickListener calendarClickListener, 
            ITaskCalendarInfo taskCalendarInfo, 
            IInboxTaskClickListener inboxTaskOnClickListener, 
            IInboxStrings inboxStrings,
            IColorMixer colorMixer)
        {
            _items = items;
            _calendarVisible = showCalendar;
            _taskCalendarInfo = taskCalendarInfo;
            _selectedDay = selectedDay;
            _iconResolver = iconResolver;
            _inboxTaskOnClickListener = inboxTaskOnClickListener;
            _inboxStrings = inboxStrings;
            _calendarClickListener = calendarClickListener;
            _colorMixer = colorMixer;
        }

        /// <summary>
        /// For example, 5 items with the calendar visible give 6 rows.
        /// </summary>
        public override int ItemCount => _items.Count + (_calendarVisible ? 1: 0);
        /// <summary>
        /// Position 3 with the calendar maps to item 2; position 0 would map to -1, so callers test
        /// IsCalendar first.
        /// </summary>
        int ItemPosition(int position) => _calendarVisible ? (position - 1) : position;
        
        bool IsCalendar(int position) => _calendarVisible && position == 0;

        public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position)
        {
            // The calendar test must come first, because ItemPosition is invalid for the calendar
            // row.
            if (IsCalendar(position))
                BindCalendar(viewHolder);
            else
                _items[ItemPosition(position)].Switch(
                    task => BindTask(viewHolder, task), category => BindCategory(viewHolder, category)
                );
        }

        /// <summary>
        /// Gives nothing while the calendar is hidden, even though _selectedDay still holds the
        /// last day.
        /// </summary>
        public IMaybe<DateTime> SelectedDay =>
            Actually.If(IsCalendarVisible).Then(() => _selectedDay);

        public void ToggleCalendar() => IsCalendarVisible = !IsCalendarVisible;

        public bool IsCalendarVisible
        {
            get => _calendarVisible;
            private set
            {
                // Returning early stops a notification for a row that was not added or removed,
                // which would put the RecyclerView's row count out of step with ItemCount.
                if(_calendarVisible == value) return;
                
                // The flag is set before notifying, so ItemCount already includes or leaves out
                // the calendar row when the RecyclerView reads it.
                _calendarVisible = value;
                
                if(value)
                    NotifyItemRangeInserted(0, 1);
                else
                    NotifyItemRangeRemoved(0, 1);
            }
        }
        
        public void ReplaceItems(IReadOnlyList<IEither<InboxTask, InboxCategory>> newItems, ITaskCalendarInfo taskCalendarInfo)
        {
            var calendarChanged = false;
            // List rows begin after the calendar row, so the replaced range starts at 1 when it is
            // shown.
            var start = _calendarVisible ? 1 : 0;
            
            // Taken before _items is overwritten, because the old size is needed for the replaced
            // range.
            var oldCount = _items.Count;
            _items = newItems; 

            if(!_taskCalendarInfo.IsEquivalentTo(taskCalendarInfo))
                calendarChanged = true;
            _taskCalendarInfo = taskCalendarInfo;

            NotifyItemRangeReplaced(start, oldCount, newItems.Count);

            // Position 0 holds the calendar row, which rebinds to take up the new range and
            // calendar adapter.
            if(calendarChanged)
                NotifyItemChanged(index: 0);
        }

        void BindTask(DisposalBagRecyclerViewHolder viewHolder, InboxTask task)
        {
            var title = viewHolder.TextView(Resource.Id.entrancePointViewLargeText);
            var description = viewHolder.TextView(Resource.Id.entrancePointViewSmallText);
            var star = viewHolder.ImageView(Resource.Id.starIcon);
            var importance = viewHolder.ImageView(Resource.Id.importanceIcon);
            var status = viewHolder.Chip(Resource.Id.itemStatus);
            var itemIcon = viewHolder.ImageView(Resource.Id.entrancePointIcon);
            var inboxIcons = viewHolder.ViewGroup(Resource.Id.inboxIcons);
            var statusWrapper = viewHolder.ViewGroup(Resource.Id.workFlowInfoWrapper);
            
            title.Text = task.Title;
            description.Text = task.Description;
            // A null or empty description is hidden so it leaves no blank space.
            description.Visibility =  string.IsNullOrEmpty(task.Description) ? ViewStates.Gone : ViewStates.Visible;
            star.Visibility = task.IsStarred ? ViewStates.Visible : ViewStates.Gone;
            importance.Visibility = task.IsImportant ? ViewStates.Visible : ViewStates.Gone;
            // The icon container is hidden when neither the star nor the importance icon is shown.
            inboxIcons.Visibility = task.IsStarred || task.IsImportant ? ViewStates.Visible : ViewStates.Gone;
            status.Visibility = (task.IsPaused || task.Consumed) ? ViewStates.Visible : ViewStates.Gone;
            // A consumed task shows "finished" even when it is also paused.
            status.Text = task.Consumed ? _inboxStrings.Finished : _inboxStrings.Paused;

            statusWrapper.SetBackgroundColor(new global::Android.Graphics.Color(task.Consumed
                ? ContextCompat.GetColor(viewHolder.ItemView.Context, Resource.Color.lighter_grey)
                : ContextCompat.GetColor(viewHolder.ItemView.Context, Resource.Color.transparent)));

            // Consumed tasks get a grey status background and a disabled row.
            viewHolder.ItemView.Enabled = !task.Consumed;

            // A color code that cannot be parsed falls back to white.
            var taskColor = Presenter.Values.ColorCode.Parse(task.ColorCode).Otherwise(Presenter.Values.ColorCode.White);
            itemIcon.SetBackgroundColor(taskColor.ToAndroidColor());
            
            itemIcon.SetImageDrawable(_iconResolver.Resolve(task.Icon).GetIcon());
            // The icon is tinted white when the mixer's text color for this background is white,
            // and black otherwise; SrcIn applies the color to the drawable's shape.
            itemIcon.SetColorFilter(_colorMixer.CreateTextColor(taskColor).Equals(Presenter.Values.ColorCode.White)
                    ? global::Android.Graphics.Color.White
                    : new global::Android.Graphics.Color(ContextCompat.GetColor(itemIcon.Context, Resource.Color.black)), 
                PorterDuff.Mode.SrcIn);
            
            // A new listener is set on each bind, so a recycled row reports the task it now shows.
            viewHolder.ItemView.SetOnClickListener(new ActionClickListener(() => OnInboxTaskClicked(task)));
        }

        void BindCategory(DisposalBagRecyclerViewHolder viewHolder, 
            InboxCategory category)
        {
            var text = viewHolder.TextView(Resource.Id.homeCategoryText);
            
            text.Text = category.Text;
        }


        void BindCalendar(DisposalBagRecyclerViewHolder viewHolder)
        {
            var calendar = (CalendarControl)viewHolder.ItemView;
            // The listener is cleared while day, range and adapter are set, so rebinding does not
            // send a day change back to the listener; it is attached again after setup.
            calendar.SetOnDayChangedListener(_ => { });
            calendar.SetSelectedDay(_selectedDay, suppressEvent: true); 
            calendar.SetRange(_taskCalendarInfo.MinDate, _taskCalendarInfo.MaxDate);
            calendar.SetAdapter(new CalendarAdapter(_taskCalendarInfo));
            calendar.SetOnDayChangedListener(OnSelectedDayChanged);
        }

        void OnSelectedDayChanged(CalendarControl control)
        {
            // A control that has no selected day is ignored.
            control.SelectedDay.IfSome(date =>
            {
                _selectedDay = date;
                _calendarClickListener.OnDaySelectedChanged(date);
            });
        }

        public override RecyclerView.ViewHolder Create(View itemView, int resourceId) => 
            new DisposalBagRecyclerViewHolder(itemView);

        public override int ResourceIdForPosition(int position)
        {
            if (IsCalendar(position))
                return Resource.Layout.Control_Calendar;

            // The calendar is checked first; otherwise tasks use the execution row layout and
            // categories use the group header layout.
            return _items[ItemPosition(position)].Match(
                task => Resource.Layout.Item_Inbox_Execution_ViewHolder,
                category => Resource.Layout.Item_Home_GroupHeader
            );
        }


        private void OnInboxTaskClicked(InboxTask inboxTask)
        {
            _inboxTaskOnClickListener.InboxTaskClicked(inboxTask);
        }
    }
}
