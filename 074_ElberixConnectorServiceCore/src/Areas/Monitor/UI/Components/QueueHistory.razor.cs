/*
 * Shows a line chart of one queue's request and response lengths over a chosen time span; the
 * queue is picked from a list. Queue names come from the injected repository when parameters are
 * set, and BuildRenderTree builds the combo boxes, date range picker and chart by hand. Choosing a
 * queue (OnChange), a preset span (Callback) or a custom span (ValueChangeHandler) refetches
 * queueData for the current queue, and the chart reads that list on the next render. The handlers
 * share selectedQueue, selectedRange, startDate and endDate, so the queue must be chosen first: a
 * range picked before any queue is ignored.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Elberix.Connector.Service.Core.Areas.Monitor.DBModel;
using Elberix.Connector.Service.Core.Areas.Monitor.Repositories;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Charts;
using System.Linq;
using System.Linq.Expressions;

namespace Elberix.Connector.Service.Core.Areas.Monitor.UI.Components
{
    /// <summary>
    /// Builds its UI in code rather than markup, so every element's sequence number is written out
    /// by hand in BuildRenderTree.
    /// </summary>
    public class QueueHistory: ComponentBase
    {
        /// <summary>
        /// Its token is passed to every repository call in this component: queue names and each
        /// event query.
        /// </summary>
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// The events plotted by both chart series; null until the first fetch. Each handler that
        /// fetches replaces the whole list.
        /// </summary>
        private List<QueueLengthChangedEvent> queueData;
        private string[] value = new string[] { "1" };
        /// <summary>
        /// Every Start, and the End default in ListItem, is computed once when the component is
        /// constructed. Only their difference is used, measured back from the time of the query.
        /// Example: "Last 4 hours" picked at 11:30 asks for 07:30 to 11:30.
        /// </summary>
        private List<ListItem> timeData = new List<ListItem>()
        {
            new ListItem(){ Text = "Last hour", Id = "1", Start= DateTime.Now.AddHours(-1) },
            new ListItem(){ Text = "Last 4 hours", Id = "2" , Start= DateTime.Now.AddHours(-4) },
            new ListItem(){ Text = "Last 8 hours", Id = "3", Start= DateTime.Now.AddHours(-8) },
            new ListItem(){ Text = "Last 24 hours", Id = "4", Start= DateTime.Now.AddHours(-24) },
            new ListItem(){ Text = "Custom", Id = "Custom", Start= DateTime.UtcNow},
        };

        /// <summary>
        /// One entry of the range combo box. Text is shown, Id is the combo value, and CurrentRange
        /// uses only the span End minus Start.
        /// </summary>
        public class ListItem
        {
            public string Text { get; set; }
            public string Id { get; set; }
            public DateTime Start { get; set; }
            /// <summary>
            /// Runs in the constructor, before the object initializer in timeData sets Start. End
            /// is therefore read a moment before Start's own clock read.
            /// </summary>
            public DateTime End { get; set; } = DateTime.Now;
        }

        /// <summary>
        /// Stays null until OnParametersSetAsync has loaded the names; BuildRenderTree leaves out
        /// both selectors while it is null.
        /// </summary>
        private List<QueueInfo> queues;

        [Inject] private IQueueEventLogRepository QueueEventLogRepository { get; set; }
        [Inject] private IJSRuntime JS { get; set; }

        /// <summary>
        /// Only on the first render, one further render is queued through the renderer's
        /// dispatcher. Later renders add nothing beyond the base call.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            if (firstRender)
            {
                await InvokeAsync(StateHasChanged);

            }
        }


        /// <summary>
        /// Runs on every parameter set, so the queue list is refetched and rebuilt each time.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // This local holds queue names and hides the event list field of the same name for the
            // rest of the method.
            var queueData = await QueueEventLogRepository.GetQueueNames(cts.Token);
            // Ids come from one counter that the Select projection captures, and ToList runs the
            // projection at once. Names ["A", "B"] therefore become IDs 0 and 1, restarting at 0
            // on every call.
            int index = 0;
            this.queues = queueData.Select(q => new QueueInfo { ID = index++, Name = q }).ToList();
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Sequence numbers are fixed literals so that Blazor's diff can match each element across
        /// renders. A new element needs its own unused number, not one computed at run time.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>QueueHistory</h3>");
            if (queues != null)
            {
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "col-lg-12");
                builder.AddMarkupContent(3, "<label class=\"example-label\">Select a queue</label>");
                builder.OpenComponent<SfComboBox<string, QueueInfo>>(4);
                builder.AddAttribute(5, "PopupHeight", "230px");
                builder.AddAttribute(6, "Placeholder", "e.g. Execution");
                builder.AddAttribute(7, "AllowFiltering", true);
                builder.AddAttribute(8, "DataSource", queues);
                // Value, ValueChanged and ValueExpression together form a two-way binding on the
                // SelectedQueue field. The queries read selectedQueue, which OnChange sets
                // instead.
                builder.AddAttribute(9, "Value", SelectedQueue);
                builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, (string v) => { SelectedQueue = v; }));
                builder.AddAttribute(11, "ValueExpression", (Expression<Func<string>>)(() => SelectedQueue));
                builder.AddAttribute(12, "ChildContent", (RenderFragment)(child =>
                {
                    child.OpenComponent<ComboBoxEvents<string, QueueInfo>>(13);
                    // Every change of queue, clearing included, goes to OnChange.
                    child.AddAttribute(14, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<string, QueueInfo>>(this, OnChange));
                    child.CloseComponent();
                    child.OpenComponent<ComboBoxFieldSettings>(15);
                    // The list shows each queue's Name, and the combo value is taken from its
                    // numeric ID.
                    child.AddAttribute(16, "Text", "Name");
                    child.AddAttribute(17, "Value", "ID");
                    child.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "col-lg-12");
                builder.AddMarkupContent(20, "<label class=\"example-label\">Select range</label>");
                builder.OpenComponent<SfComboBox<string, ListItem>>(21);
                builder.AddAttribute(22, "DataSource", timeData);
                builder.AddAttribute(23, "ChildContent", (RenderFragment)(child =>
                {
                    child.OpenComponent<ComboBoxEvents<string, ListItem>>(24);
                    // Callback handles range picks; the combo has no bound value of its own.
                    child.AddAttribute(25, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<string, ListItem>>(this, Callback));
                    child.CloseComponent();
                    child.OpenComponent<ComboBoxFieldSettings>(26);
                    child.AddAttribute(27, "Text", "Text");
                    child.AddAttribute(28, "Value", "Id");
                    child.CloseComponent();
                }));
                builder.CloseComponent();
                // The picker exists only after "Custom" is picked while a queue is set; Callback
                // sets showCustom.
                if (showCustom)
                {
                    builder.OpenComponent<SfDateRangePicker<DateTime?>>(29);
                    builder.AddAttribute(30, "Placeholder", "Choose a period");
                    builder.AddAttribute(31, "ShowClearButton", true);
                    // Dates up to one hour past the time of this render can be picked.
                    builder.AddAttribute(32, "Max", DateTime.Now.AddHours(1));
                    builder.AddAttribute(33, "StartDate", startDate);
                    // These bindings write startDate and endDate, which ValueChangeHandler and
                    // OnChange pass to the repository.
                    builder.AddAttribute(34, "StartDateChanged", EventCallback.Factory.Create<DateTime?>(this, (DateTime? v) => { startDate = v; }));
                    builder.AddAttribute(35, "StartDateExpression", (Expression<Func<DateTime?>>)(() => startDate));
                    builder.AddAttribute(36, "EndDate", endDate);
                    builder.AddAttribute(37, "EndDateChanged", EventCallback.Factory.Create<DateTime?>(this, (DateTime? v) => { endDate = v; }));
                    builder.AddAttribute(38, "EndDateExpression", (Expression<Func<DateTime?>>)(() => endDate));
                    builder.AddAttribute(39, "ChildContent", (RenderFragment)(child =>
                    {
                        child.OpenComponent<DateRangePickerEvents<DateTime?>>(40);
                        // ValueChangeHandler ignores its event arguments and reads the bound
                        // startDate and endDate fields.
                        child.AddAttribute(41, "ValueChange", EventCallback.Factory.Create<RangePickerEventArgs<DateTime?>>(this, ValueChangeHandler));
                        child.CloseComponent();
                        child.OpenComponent<DateRangePickerPresets>(42);
                        child.AddAttribute(43, "ChildContent", (RenderFragment)(presets =>
                        {
                            // The preset bounds are fixed in OnInitialized and are not recomputed
                            // on later renders.
                            presets.OpenComponent<DateRangePickerPreset>(44);
                            presets.AddAttribute(45, "Label", "This Week");
                            presets.AddAttribute(46, "Start", WeekStart);
                            presets.AddAttribute(47, "End", WeekEnd);
                            presets.CloseComponent();
                            presets.OpenComponent<DateRangePickerPreset>(48);
                            presets.AddAttribute(49, "Label", "This Month");
                            presets.AddAttribute(50, "Start", MonthStart);
                            presets.AddAttribute(51, "End", MonthEnd);
                            presets.CloseComponent();
                            presets.OpenComponent<DateRangePickerPreset>(52);
                            presets.AddAttribute(53, "Label", "Last Month");
                            presets.AddAttribute(54, "Start", LastMonthStart);
                            presets.AddAttribute(55, "End", LastMonthEnd);
                            presets.CloseComponent();
                            presets.OpenComponent<DateRangePickerPreset>(56);
                            presets.AddAttribute(57, "Label", "Last Year");
                            presets.AddAttribute(58, "Start", LastYearStart);
                            presets.AddAttribute(59, "End", LastYearEnd);
                            presets.CloseComponent();
                        }));
                        child.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
            builder.AddMarkupContent(60, "<br>");
            // The chart appears as soon as OnChange stores a queue name. That happens before its
            // fetch finishes, so the first draw may still show the previous list or none.
            if (selectedQueue != null)
            {
                builder.OpenComponent<SfChart>(61);
                // The chart title is the queue's Name, not the combo value.
                builder.AddAttribute(62, "Title", selectedQueue);
                builder.AddAttribute(63, "Width", Width);
                builder.AddAttribute(64, "Theme", Syncfusion.Blazor.Theme.Bootstrap4);
                builder.AddAttribute(65, "ChildContent", (RenderFragment)(chart =>
                {
                    chart.OpenComponent<ChartArea>(66);
                    chart.AddAttribute(67, "ChildContent", (RenderFragment)(area =>
                    {
                        area.OpenComponent<ChartAreaBorder>(68);
                        area.AddAttribute(69, "Width", 0d);
                        area.CloseComponent();
                    }));
                    chart.CloseComponent();

                    chart.OpenComponent<ChartPrimaryXAxis>(70);
                    chart.AddAttribute(71, "ValueType", Syncfusion.Blazor.Charts.ValueType.DateTime);
                    chart.AddAttribute(72, "EdgeLabelPlacement", EdgeLabelPlacement.Shift);
                    chart.AddAttribute(73, "ChildContent", (RenderFragment)(axis =>
                    {
                        axis.OpenComponent<ChartAxisMajorGridLines>(74);
                        axis.AddAttribute(75, "Width", 0d);
                        axis.CloseComponent();
                    }));
                    chart.CloseComponent();

                    chart.OpenComponent<ChartPrimaryYAxis>(76);
                    chart.AddAttribute(77, "Title", "Queue length");
                    chart.AddAttribute(78, "Minimum", 0);
                    chart.AddAttribute(79, "ChildContent", (RenderFragment)(axis =>
                    {
                        axis.OpenComponent<ChartAxisLineStyle>(80);
                        axis.AddAttribute(81, "Width", 0d);
                        axis.CloseComponent();
                        axis.OpenComponent<ChartAxisMajorTickLines>(82);
                        axis.AddAttribute(83, "Width", 0d);
                        axis.CloseComponent();
                    }));
                    chart.CloseComponent();

                    chart.OpenComponent<ChartTooltipSettings>(84);
                    chart.AddAttribute(85, "Enable", true);
                    chart.CloseComponent();

                    chart.OpenComponent<ChartSeriesCollection>(86);
                    chart.AddAttribute(87, "ChildContent", (RenderFragment)(series =>
                    {
                        series.OpenComponent<ChartSeries>(88);
                        // Both series read the same list. XName and YName name properties of each
                        // QueueLengthChangedEvent, so renaming those properties breaks the chart
                        // without any compile error.
                        series.AddAttribute(89, "DataSource", queueData);
                        series.AddAttribute(90, "Name", "Request");
                        series.AddAttribute(91, "XName", "At");
                        series.AddAttribute(92, "Width", 2d);
                        series.AddAttribute(93, "Opacity", 1d);
                        series.AddAttribute(94, "YName", "RequestQueueLength");
                        series.AddAttribute(95, "Type", ChartSeriesType.Line);
                        series.AddAttribute(96, "Fill", "red");
                        series.CloseComponent();
                        series.OpenComponent<ChartSeries>(97);
                        series.AddAttribute(98, "DataSource", queueData);
                        series.AddAttribute(99, "Name", "Response");
                        series.AddAttribute(100, "XName", "At");
                        series.AddAttribute(101, "Width", 2d);
                        series.AddAttribute(102, "Opacity", 1d);
                        series.AddAttribute(103, "YName", "ResponseQueueLength");
                        series.AddAttribute(104, "Type", ChartSeriesType.Line);
                        series.AddAttribute(105, "Fill", "blue");
                        series.CloseComponent();
                    }));
                    chart.CloseComponent();
                }));
                builder.CloseComponent();
            }
            // Plain inline CSS for the labels; control-wrapper is not used by any element here.
            builder.AddMarkupContent(106, "<style>\r\n    .control-wrapper {\r\n        max-width: 250px;\r\n        margin: 0 auto;\r\n        padding: 50px 0px 0px;\r\n    }\r\n\r\n    .example-label {\r\n        font-size: 14px;\r\n        margin-bottom: 6px;\r\n    }\r\n</style>");
        }

        /// <summary>
        /// OnInitialized replaces this default with "100%" before the first render, and nothing
        /// else here assigns it.
        /// </summary>
        public string Width { get; set; } = "90%";

        public class QueueInfo
        {
            public int ID { get; set; }
            public string Name { get; set; }
        }
        /// <summary>
        /// Set only by Callback, when a queue is set and the picked range Id is "Custom".
        /// </summary>
        private bool showCustom = false;
        /// <summary>
        /// Only its Year and Month are used, to find last month's first day.
        /// </summary>
        private DateTime LastMonth { get; set; }
        private DateTime WeekStart { get; set; }
        private DateTime WeekEnd { get; set; }
        private DateTime MonthStart { get; set; }
        private DateTime MonthEnd { get; set; }
        private DateTime LastMonthStart { get; set; }
        private DateTime LastMonthEnd { get; set; }
        private DateTime LastYearStart { get; set; }
        private DateTime LastYearEnd { get; set; }
        /// <summary>
        /// Days since Sunday: Sunday gives 0, and a Wednesday gives 3.
        /// </summary>
        private int Days { get; set; }
        protected override void OnInitialized()
        {
            this.Width = "100%";
            // DayOfWeek counts from Sunday as 0. This makes the "This Week" preset run Sunday to
            // Saturday.
            this.Days = (int)DateTime.Now.DayOfWeek;
            this.LastMonth = DateTime.Now.AddMonths(-1);
            // AddDays keeps the time of day. A Wednesday at 14:00 gives Sunday 14:00 here and
            // Saturday 14:00 for WeekEnd.
            this.WeekStart = DateTime.Now.AddDays(-this.Days);
            this.WeekEnd = this.WeekStart.AddDays(6);
            this.MonthStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            // One month after the 1st, minus one day, is the month's last day at midnight: day 30
            // in a 30-day month, day 28 or 29 in February.
            this.MonthEnd = this.MonthStart.AddMonths(1).AddDays(-1);
            // Built from LastMonth's year and month only. AddMonths clamps the day, as 31 back to
            // 30, and that clamping cannot change the month.
            this.LastMonthStart = new DateTime(this.LastMonth.Year, this.LastMonth.Month, 1);
            this.LastMonthEnd = this.LastMonthStart.AddMonths(1).AddDays(-1);
            // These span 1 January to 31 December of the previous year, both at midnight.
            this.LastYearStart = new DateTime(DateTime.Now.Year - 1, 1, 1);
            this.LastYearEnd = new DateTime(DateTime.Now.Year - 1, 12, 31);
        }

        /// <summary>
        /// Receives the combo's raw value through the binding and is only fed back to that binding.
        /// Nothing else in this class reads it.
        /// </summary>
        string SelectedQueue;

        /// <summary>
        /// Stores the chosen queue's Name and, if an item is chosen, fetches its events for the
        /// current range. Clearing the box sets selectedQueue to null, which hides the chart and
        /// skips the fetch; queueData keeps its old contents.
        /// </summary>
        public async Task OnChange(ChangeEventArgs<string, QueueInfo> args)
        {
            selectedQueue = args?.ItemData?.Name;
            if (args?.ItemData != null)
            {
                // A preset range picked in Callback is re-applied relative to now. Otherwise
                // startDate and endDate come from the range picker and stay null until a custom
                // range is chosen.
                var (start, end) = selectedRange != null ? CurrentRange(selectedRange) : (startDate, endDate);
                queueData = await QueueEventLogRepository.GetEventsForQueue(args.ItemData.Name, start, end, cts.Token);
            }
            return;
        }

        string selectedQueue;
        ListItem selectedRange;
        DateTime? startDate;
        DateTime? endDate;
        /// <summary>
        /// Does nothing until a queue is chosen. Both bounds may still be null if only one side of
        /// the range has been set.
        /// </summary>
        public async Task ValueChangeHandler(RangePickerEventArgs<DateTime?> args)
        {
            if (selectedQueue != null)
            {
                queueData = await QueueEventLogRepository.GetEventsForQueue(selectedQueue, startDate, endDate, cts.Token);
            }
            return;

        }

        /// <summary>
        /// Nothing happens while no queue is chosen. The pick is then not remembered: showCustom
        /// and selectedRange keep their old values.
        /// </summary>
        private async Task Callback(ChangeEventArgs<string, ListItem> obj)
        {
            if (selectedQueue != null)
            {
                var timeRange = obj?.ItemData;
                // A cleared range box gives null ItemData: the picker is hidden and selectedRange
                // becomes null, with no fetch. Later queue changes in OnChange then use the
                // picker's startDate and endDate.
                showCustom = timeRange?.Id == "Custom";
                // "Custom" is never kept in selectedRange, so its UtcNow-based Start never reaches
                // CurrentRange.
                selectedRange = showCustom ? null : timeRange;
                if (!showCustom && timeRange != null)
                {
                    // The range comes from the clicked list item's span measured back from now,
                    // not from startDate and endDate.
                    var (start, end) = CurrentRange(timeRange);
                    queueData = await QueueEventLogRepository.GetEventsForQueue(selectedQueue, start, end, cts.Token);
                }
            }
        }

        /// <summary>
        /// Takes only the list item's span and ends it at the current time. "Last 8 hours" at 15:00
        /// gives 07:00 to 15:00, whenever the component was built.
        /// </summary>
        private static (DateTime, DateTime) CurrentRange(ListItem item)
        {
            var end = DateTime.Now;
            return (end - (item.End - item.Start), end);
        }
    }
}
