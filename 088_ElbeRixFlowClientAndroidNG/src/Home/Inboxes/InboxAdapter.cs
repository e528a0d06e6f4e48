/*
 * Shows an inbox as one RecyclerView list of tasks and category headers, with an optional calendar
 * row fixed at position 0. Each adapter position maps to an index in the item list, shifted down
 * by one while the calendar is shown, and that mapping picks both the layout and the bind method.
 * Showing or hiding the calendar and replacing the items send the matching insert, remove or
 * range-replace notifications. The calendar's selected day lives in the adapter, so it survives
 * rebinds and hiding, and is passed on to the day listener.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Droid.CalendarControl;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Home.Inboxes
{
    internal class InboxAdapter : RecyclerViewAdapter<DisposalBagRecyclerViewHolder>
    {
        private readonly IIconResolver _iconResolver;
        /// <summary>
        /// Holds only tasks and headers, never the calendar row, so an adapter position must go
        /// through ItemPosition before it indexes this list.
        /// </summary>
        private IReadOnlyList<IEither<InboxTask, InboxCategory>> _items;
        private bool _calendarVisible;
        /// <summary>
        /// Set from the constructor and from calendar taps, and kept while the calendar is hidden,
        /// so showing it again restores the last day.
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
        /// With 3 items and the calendar shown this gives 4 rows, the calendar being row 0.
        /// </summary>
        public override int ItemCount => _items.Count + (_calendarVisible ? 1 : 0);

        /// <summary>
        /// Example: with the calendar shown, position 2 maps to index 1. Callers check IsCalendar
        /// first, so position 0 never reaches here while the calendar is shown.
        /// </summary>
        private int ItemPosition(int position)
        {
            if (!_calendarVisible) return position;
            return position - 1;
        }

        private bool IsCalendar(int position)
        {
            return _calendarVisible && position == 0;
        }

        public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position)
        {
            if (IsCalendar(position))
            {
                BindCalendar(viewHolder);
            }
            else
            {
                _items[ItemPosition(position)]
                    .Switch(
                        task => BindTask(viewHolder, task),
                        category => BindCategory(viewHolder, category)
                    );
            }
        }

        /// <summary>
        /// Has a value only while the calendar is shown, even though the last day is still stored
        /// when it is hidden.
        /// </summary>
        public IMaybe<DateTime> SelectedDay => Actually
            .If(IsCalendarVisible)
            .Then(() => _selectedDay);

        public void ToggleCalendar()
        {
            IsCalendarVisible = !IsCalendarVisible;
        }

        public bool IsCalendarVisible
        {
            get => _calendarVisible;
            // Returns early on no change so no stray insert or remove is sent. Row 0 is then
            // inserted or removed, shifting every item row by one.
            private set
            {
                if (_calendarVisible == value) return;

                _calendarVisible = value;

                if (value) NotifyItemRangeInserted(0, 1);
                else NotifyItemRangeRemoved(0, 1);
            }
        }

        /// <summary>
        /// The old and new item ranges start after the calendar row. The calendar is rebound only
        /// when its info actually differs.
        /// </summary>
        public void ReplaceItems(IReadOnlyList<IEither<InboxTask, InboxCategory>> newItems, ITaskCalendarInfo taskCalendarInfo)
        {
            var calendarChanged = false;

            var stickyHeaderCount = _calendarVisible ? 1 : 0;
            var oldItems = _items;
            _items = newItems;

            // This must compare against the old info before it is overwritten on the next line.
            if (!_taskCalendarInfo.IsEquivalentTo(taskCalendarInfo)) calendarChanged = true;
            _taskCalendarInfo = taskCalendarInfo;

            NotifyItemRangeReplaced(stickyHeaderCount, oldItems.Count, newItems.Count);

            if (calendarChanged)
            {
                // Rebinds row 0 so BindCalendar applies the new range and adapter.
                NotifyItemChanged(0);
            }
        }

        private void BindTask(DisposalBagRecyclerViewHolder viewHolder, InboxTask task)
        {
            var titleView = viewHolder.TextView(Resource.Id.controlInboxTaskTitle);
            var descriptionView = viewHolder.TextView(Resource.Id.controlInboxTaskDetail);
            var starIcon = viewHolder.ImageView(Resource.Id.controlInboxTaskStarIcon);
            var importantIcon = viewHolder.ImageView(Resource.Id.controlInboxTaskImportantIcon);
            var chip = viewHolder.Chip(Resource.Id.controlInboxTaskPausedChip);
            var statusIcon = viewHolder.ImageView(Resource.Id.controlInboxTaskStatusIcon);
            var importantStarsLayout = viewHolder.ViewGroup(Resource.Id.controlInboxTaskImportantStarsLayout);
            var inboxTaskBackground = viewHolder.ViewGroup(Resource.Id.controlInboxTaskBackground);

            titleView.Text = task.Title;
            descriptionView.Text = task.Description;
            // A null or empty description collapses its view instead of leaving a blank line.
            descriptionView.Visibility = !string.IsNullOrEmpty(task.Description) ? ViewStates.Visible : ViewStates.Gone;

            starIcon.Visibility = task.IsStarred ? ViewStates.Visible : ViewStates.Gone;
            importantIcon.Visibility = task.IsImportant ? ViewStates.Visible : ViewStates.Gone;

            importantStarsLayout.Visibility = task.IsStarred || task.IsImportant ? ViewStates.Visible : ViewStates.Gone;

            // A consumed task shows Finished even when it is also paused.
            chip.Visibility = task.IsPaused || task.Consumed ? ViewStates.Visible : ViewStates.Gone;
            chip.Text = task.Consumed ? _inboxStrings.Finished : _inboxStrings.Paused;
            inboxTaskBackground.SetBackgroundColor(new Color(task.Consumed
                ? ContextCompat.GetColor(viewHolder.ItemView.Context, Resource.Color.background_dark)
                : ContextCompat.GetColor(viewHolder.ItemView.Context,
                    Resource.Color.control_inbox_task_item_background)));
            // Disables the row for consumed tasks. The click listener is still attached below.
            viewHolder.ItemView.Enabled = !task.Consumed;

            // A color code that does not parse falls back to white.
            var iconColor = ColorCode.Parse(task.ColorCode).Otherwise(ColorCode.White);

            statusIcon.SetBackgroundColor(iconColor.ToAndroidColor());
            statusIcon.SetImageDrawable(_iconResolver.Resolve(task.Icon).GetIcon());

            // Tints the icon white when the mixer picks white text for that background, otherwise
            // dark. SrcIn keeps the icon's shape but paints it with this color.
            var imageColorFilter = _colorMixer.CreateTextColor(iconColor).Equals(ColorCode.White) ? Color.White :
                new Color(ContextCompat.GetColor(statusIcon.Context, Resource.Color.background_dark));
            statusIcon.SetColorFilter(imageColorFilter, PorterDuff.Mode.SrcIn);

            // Row views are reused, so the listener is set again on every bind to capture the
            // current task.
            viewHolder.ItemView.SetOnClickListener(new ActionClickListener(() => OnInboxTaskClicked(task)));
        }

        private void BindCategory(DisposalBagRecyclerViewHolder viewHolder, InboxCategory category)
        {
            var headerTextView = viewHolder.TextView(Resource.Id.controlListHeaderTitle);

            headerTextView.Text = category.Text;
        }
        private void BindCalendar(DisposalBagRecyclerViewHolder viewHolder)
        {
            // The calendar layout's root view is itself the CalendarControl.
            CalendarControl calendarControl = (CalendarControl)viewHolder.ItemView;

            // A no-op listener is set first, so day changes raised while the day, range and
            // adapter are set go nowhere. The real listener is attached only at the end.
            calendarControl.SetOnDayChangedListener(_ => { });
            calendarControl.SetSelectedDay(_selectedDay, true);
            calendarControl.SetRange(_taskCalendarInfo.MinDate, _taskCalendarInfo.MaxDate);
            calendarControl.SetAdapter(new CalendarAdapter(_taskCalendarInfo));
            calendarControl.SetOnDayChangedListener(OnSelectedDayChanged);
        }

        private void OnSelectedDayChanged(CalendarControl control)
        {
            // Does nothing when no day is selected. Storing the date keeps the selection across
            // rebinds.
            control.SelectedDay.IfSome(date =>
            {
                _selectedDay = date;
                _calendarClickListener.OnDaySelectedChanged(date);
            });
        }

        /// <summary>
        /// The same holder type serves all three layouts, so resourceId is not used.
        /// </summary>
        public override RecyclerView.ViewHolder Create(View itemView, int resourceId)
        {
            return new DisposalBagRecyclerViewHolder(itemView);
        }

        /// <summary>
        /// The calendar row, tasks and headers each get their own layout, and BindTyped relies on
        /// this same split.
        /// </summary>
        public override int ResourceIdForPosition(int position)
        {
            if (IsCalendar(position)) return Resource.Layout.Control_Calendar;

            return _items[ItemPosition(position)].Match(_ => Resource.Layout.Control_Inbox_Task,
                _ => Resource.Layout.Control_List_Group_Header);
        }

        private void OnInboxTaskClicked(InboxTask inboxTask)
        {
            _inboxTaskOnClickListener.InboxTaskClicked(inboxTask);
        }
    }
}
