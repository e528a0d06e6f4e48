/*
 * Presents grid rows as a calendar, assigning each row to a day by parsing its first cell as an
 * invariant-culture date. Per-day underline and star styles and the blocked and read-only flags
 * come from template expressions. These are resolved against a trinket space that exposes the day,
 * optionally a table of that day's rows, and then the styling trinkets. Each result is cached per
 * exact DateTime key, and UpdateCachedDayEntries drops the selected day's table and style entries
 * so they are recomputed. Blurbs are built lazily for the selected day. The item round-trips
 * through two formats, a packed container and a JSON stream, and each has its own constructor that
 * mirrors its writer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.UI {
    public class CalendarItem : GridItem, ICanBePacked {
        /// <summary>
        /// Name under which the day being evaluated is exposed to every day-level expression and to
        /// blurbs.
        /// </summary>
        public const string SELECTED_DAY = "selectedDay";
        /// <summary>
        /// Name of the table of that day's rows; expressions that use it are detected by scanning
        /// their symbols for this exact string.
        /// </summary>
        const string DAY_ENTRIES = "dayEntries";

        /// <summary>
        /// Not readonly because RecalculateBlurbs swaps in a fresh lazy value; each instance
        /// computes its list at most once until swapped.
        /// </summary>
        LazyAsync<IReadOnlyList<SubworkflowErrandBlurb>> blurbs;

        /// <summary>
        /// True only when the underlining or starring expression mentions the day-entries table, so
        /// building that table is skipped for expressions that never read it.
        /// </summary>
        readonly bool hasDayEntriesReference;
        readonly ITrinketSpace specialTrinkets;
        readonly string languageCode;

        internal CalendarItem(CalendarItemTemplate template,
            IInteractionItemHabitat habitat,
            ITrinketSpace stylingTrinkets,
            MemorizingTrinketSpace outerTrinkets,
            GridColumnCollection columns,
            GridRowCollection rows,
            string prompt,
            DateTime? startDate,
            DateTime? endDate,
            DateTime selectedDate,
            TemplateString largeTextTemplate,
            TemplateString smallTextTemplate,
            string languageCode,
            bool hidden)
            : base(template, habitat, outerTrinkets, columns, rows, prompt, Actually.No<GridSortingInfo>(), hidden) {
            // The blurb list is deferred until GetBlurbs is first awaited, so constructing the
            // item does no expression evaluation.
            blurbs = new LazyAsync<IReadOnlyList<SubworkflowErrandBlurb>>(async () => (await CalculateBlurbs().ToListAsync()));
            specialTrinkets = stylingTrinkets;
            UnderliningExpression = template.UnderliningExpression;
            StarringExpression = template.StarringExpression;
            BlockedDaysExpression = template.BlockedDaysExpression;
            ReadOnlyDaysExpression = template.ReadOnlyDays;
            StartDate = startDate;
            EndDate = endDate;
            // Drops the time of day so SelectedDate matches the midnight keys used by the per-day
            // caches and by UpdateCachedDayEntries.
            SelectedDate = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day);
            LargeTextTemplate = largeTextTemplate;
            SmallTextTemplate = smallTextTemplate;
            this.languageCode = languageCode;
            // Blocked and read-only expressions are not scanned because they are always evaluated
            // without the day-entries table.
            hasDayEntriesReference = HasTableVariableReference(UnderliningExpression) || HasTableVariableReference(StarringExpression);
        }

        public TemplateString UnderliningExpression { get; }
        public TemplateString StarringExpression { get; }
        public TemplateString LargeTextTemplate { get; }
        public TemplateString SmallTextTemplate { get; }

        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }

        public TemplateString BlockedDaysExpression { get; }
        public TemplateString ReadOnlyDaysExpression { get; }

        public DateTime SelectedDate { get; set; }

        /// <summary>
        /// Lazily yields visible rows whose first cell parses to any time on the given day; rows
        /// whose first cell does not parse are silently skipped.
        /// </summary>
        public IEnumerable<GridRow> FindRows(DateTime dateTime) {
            foreach (GridRow row in Rows.VisibleRows) {
                DateTime result;
                if (TryParseDateColumn(row, out result) && IsSameDay(result, dateTime)) yield return row;
            }
        }

        /// <summary>
        /// Stops at the first matching visible row, so it is cheaper than counting FindRows.
        /// </summary>
        public bool DayHasRows(DateTime dateTime) {
            return Rows.VisibleRows.Any(r => RowIsInDay(r, dateTime));
        }

        public bool RowIsInDay(GridRow row, DateTime dateTime) {
            return TryParseDateColumn(row, out DateTime result) && IsSameDay(result, dateTime);
        }

        /// <summary>
        /// Returns the full parsed value including its time, unlike the day-only comparisons used
        /// elsewhere.
        /// </summary>
        public IMaybe<DateTime> DateForRow(GridRow row) {
            if (TryParseDateColumn(row, out DateTime result)) {
                return result.ToSome();
            }
            return Actually.No<DateTime>();
        }

        /// <summary>
        /// Uses the invariant culture so the same cell text parses the same way regardless of the
        /// server's regional settings.
        /// </summary>
        private bool TryParseDateColumn(GridRow row, out DateTime dateTime) {
            return DateTime.TryParse(row[0].DisplayText, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);
        }

        /// <summary>
        /// Ignores time and DateTimeKind; for example 23:59 and 00:00 on the same calendar day
        /// compare equal.
        /// </summary>
        private static bool IsSameDay(DateTime left, DateTime right) =>
            left.Year == right.Year && left.Month == right.Month && left.Day == right.Day;

        /// <summary>
        /// Repeated calls return the same task until RecalculateBlurbs replaces the lazy value;
        /// callers holding the old task keep the old list.
        /// </summary>
        public Task<IReadOnlyList<SubworkflowErrandBlurb>> GetBlurbs() {
            return blurbs.Value;
        }

        internal ITrinketSpace SpecialTrinkets => specialTrinkets;

        /// <summary>
        /// Four caches keyed by the exact DateTime passed in, so the same day with a different time
        /// of day gets its own entry.
        /// </summary>
        readonly ConcurrentDictionary<DateTime, bool> readonlyDaysCache = new ConcurrentDictionary<DateTime, bool>();
        readonly ConcurrentDictionary<DateTime, bool> blockedDaysCache = new ConcurrentDictionary<DateTime, bool>();
        readonly ConcurrentDictionary<DateTime, string> underliningCache = new ConcurrentDictionary<DateTime, string>();
        readonly ConcurrentDictionary<DateTime, string> starringCache = new ConcurrentDictionary<DateTime, string>();

        /// <summary>
        /// Passes useDayEntries true, so the expression can read the day's rows when it references
        /// them.
        /// </summary>
        async ValueTask<string> CalculateUnderlineStyle(DateTime date) {
            var expression = UnderliningExpression;
            var trinkets = await GetSpecialTrinketSpace(date, true);
            return await expression.ResolveToString(trinkets);
        }

        public async ValueTask<string> GetUnderlineStyleForDay(DateTime date) {
            // Computes the style once per date key; later calls reuse the cached string until
            // UpdateCachedDayEntries removes the selected day's entry.
            return await underliningCache.GetOrAddAsyncValueConcurrent(date, () => CalculateUnderlineStyle(date));
        }

        async ValueTask<string> CalculateStarringStyle(DateTime date) {
            var expression = StarringExpression;
            var trinkets = await GetSpecialTrinketSpace(date, true);
            return await expression.ResolveToString(trinkets);
        }

        public async ValueTask<string> GetStarringStyleForDay(DateTime date) {
            return await starringCache.GetOrAddAsyncValueConcurrent(date, () => CalculateStarringStyle(date));
        }

        /// <summary>
        /// Evaluated without the day-entries table, so the result depends only on the day and the
        /// styling trinkets; nothing in this class removes its cached entries.
        /// </summary>
        public async ValueTask<bool> IsBlockedDay(DateTime date) {
            return await blockedDaysCache.GetOrAddAsyncValueConcurrent(date, async () => {
                var expression = BlockedDaysExpression;
                var trinkets = await GetSpecialTrinketSpace(date, false);
                return await expression.IsTruthy(trinkets);
            });
        }

        public override T Accept<T>(IInteractionItemVisitor<T> visitor) {
            return visitor.VisitCalendar(this);
        }

        public async ValueTask<bool> IsReadOnlyDay(DateTime date) {
            // When no read-only expression exists, the answer is false and the cache is never
            // touched.
            var output = ReadOnlyDaysExpression != null && await readonlyDaysCache.GetOrAddAsyncValueConcurrent(date, async () => {
                var expression = ReadOnlyDaysExpression;
                var trinkets = await GetSpecialTrinketSpace(date, false);
                return await expression.IsTruthy(trinkets);
            });
            return output;
        }

        /// <summary>
        /// Row text sees that row's cells and the styling trinkets but not the selected-day value.
        /// </summary>
        public ValueTask<string> GetLargeItemText(GridRow row) {
            var context = CreateRowTrinketSpace(row);
            return LargeTextTemplate.ResolveToString(context);
        }

        public ValueTask<string> GetSmallItemText(GridRow row) {
            var context = CreateRowTrinketSpace(row);
            return SmallTextTemplate.ResolveToString(context);
        }

        /// <summary>
        /// Yields nothing when the template has no blurb templates; otherwise yields exactly one
        /// blurb per template, in template order.
        /// </summary>
        async IAsyncEnumerable<SubworkflowErrandBlurb> CalculateBlurbs() {
            var blurbTemplates = ((CalendarItemTemplate)Template).BlurbTemplates;
            if (blurbTemplates == null) yield break;

            // If building the shared trinket space throws, the exception is swallowed and every
            // blurb falls back to its title with a "-" text.
            var trinkets = (ITrinketSpace)null;
            try {
                trinkets = await GetSpecialTrinketSpace(SelectedDate, true, isBlurb: true);
            } catch {
                trinkets = null;
            }
            if (trinkets == null) {
                foreach (var blurbTemplate in blurbTemplates) {
                    yield return new SubworkflowErrandBlurb(blurbTemplate.Title.ToString(), "-");
                }
            } else {
                foreach (var blurbTemplate in blurbTemplates) {
                    SubworkflowErrandBlurb blurb;
                    try {
                        blurb = await blurbTemplate.ResolveToBlurb(languageCode, trinkets);
                    } catch (Exception e) {
                        blurb = new SubworkflowErrandBlurb(blurbTemplate.Title.ToString(), e.Message);
                    }
                    yield return blurb;
                }
            }
        }

        /// <summary>
        /// A null template list makes the lifted comparison false rather than throwing.
        /// </summary>
        public bool HasBlurbs => ((CalendarItemTemplate)Template).BlurbTemplates?.Count() > 0;

        /// <summary>
        /// Only swaps the lazy value; the new list is computed on the next GetBlurbs call, using
        /// the SelectedDate current at that point.
        /// </summary>
        public void RecalculateBlurbs() {
            blurbs = new LazyAsync<IReadOnlyList<SubworkflowErrandBlurb>>(async () => (await CalculateBlurbs().ToListAsync()));
        }

        /// <summary>
        /// Matches whole symbol names only, so another symbol that merely contains the table name
        /// does not count.
        /// </summary>
        bool HasTableVariableReference(TemplateString expression) {
            return expression.AllSymbols.Any(symbol => symbol == DAY_ENTRIES);
        }

        /// <summary>
        /// Builds a fresh dictionary holding the day under SELECTED_DAY, placed ahead of the
        /// styling trinkets in the chain. The day-entries table is added only when day entries are
        /// requested and either an expression references it or a blurb is being built.
        /// </summary>
        async Task<ITrinketSpace> GetSpecialTrinketSpace(DateTime date, bool useDayEntries, bool isBlurb = false) {
            var selectedDayTrinketSpace = new TrinketDictionary(SELECTED_DAY, new DateTimeTrinket(date));

            if (useDayEntries && (hasDayEntriesReference || isBlurb)) {
                // The table is built once per date key and then reused until
                // UpdateCachedDayEntries removes the selected day's entry.
                if (!cachedDayEntries.ContainsKey(date))
                    cachedDayEntries[date] = await CreateDayEntriesTableTrinket(date);
                selectedDayTrinketSpace.Add(DAY_ENTRIES, cachedDayEntries[date]);
            }
            return new ChainedTrinketSpace(selectedDayTrinketSpace, specialTrinkets);
        }

        ITrinketSpace CreateRowTrinketSpace(GridRow row) {
            return new ChainedTrinketSpace(new GridRowTrinketSpace(row, Columns), specialTrinkets);
        }

        /// <summary>
        /// Call this after the selected day's rows change. It clears only the selected day's table,
        /// star style and underline style, so other days and the blocked and read-only flags keep
        /// their cached values.
        /// </summary>
        public void UpdateCachedDayEntries() {
            cachedDayEntries.TryRemove(SelectedDate, out TableTrinket _);
            starringCache.TryRemove(SelectedDate, out string _);
            underliningCache.TryRemove(SelectedDate, out string _);
        }

        /// <summary>
        /// Holds the per-day row tables consumed through DAY_ENTRIES; the keys are the same date
        /// values passed to GetSpecialTrinketSpace.
        /// </summary>
        readonly ConcurrentDictionary<DateTime, TableTrinket> cachedDayEntries = new ConcurrentDictionary<DateTime, TableTrinket>();

        async Task<TableTrinket> CreateDayEntriesTableTrinket(DateTime date) {
            // Each call builds a new in-memory table from the rows visible at that moment.
            var factory = TableTrinketFactory.StoreInMemoryFactory();

            // Rows are kept when they fall on the same day as the key, using IsSameDay. A row parsed
            // as 2024-03-05 14:00 matches a key of 2024-03-05 00:00. This matters because
            // SelectedDate is truncated to midnight in the template constructor.
            var filteredRows = Rows.VisibleRows
                .Where(r => DateTime.TryParse(r[0].AsText().DisplayText, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result) && IsSameDay(result, date));
            // Columns without an output name are left out of the table schema.
            var columnNames = Columns.Where(c => !string.IsNullOrEmpty(c.OutputName)).Select(c => c.OutputName);
            // Each filtered row is turned into a record asynchronously before the reader is built,
            // so the table is a snapshot of those rows.
            var reader = new RecordTrinketEnumerableReader(
                    (await filteredRows.SelectAsync(r => r.ToRecordTrinket(Columns, false, GridItemTemplate))), columnNames);

            return await factory.CreateTableTrinket(reader, columnNames);
        }

        /// <summary>
        /// Packs this item's own fields into a PackedCalendarItem and attaches the grid base's
        /// packed state as its parent.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext) {
            var packed = new PackedCalendarItem() {
                UnderliningExpression = packingContext.Pack(UnderliningExpression),
                StarringExpression = packingContext.Pack(StarringExpression),
                BlockedDaysExpression = packingContext.Pack(BlockedDaysExpression),
                ReadOnlyDaysExpression = packingContext.Pack(ReadOnlyDaysExpression),
                StylingTrinkets = Packer.Pack(
                    BlockableTask.Run(async () => await TrinketDictionary.Create(specialTrinkets)).GetAwaiter().GetResult(),
                    packingContext),
                StartDate = StartDate == null ? string.Empty : StartDate.Value.ToString(CultureInfo.InvariantCulture),
                EndDate = EndDate == null ? string.Empty : EndDate.Value.ToString(CultureInfo.InvariantCulture),
                SelectedDate = SelectedDate.ToString(CultureInfo.InvariantCulture),
                LargeText = packingContext.Pack(LargeTextTemplate),
                SmallText = packingContext.Pack(SmallTextTemplate),
                Blurbs = Packer.PackMany(new List<SubworkflowErrandBlurb>().Cast<ICanBePacked>(), packingContext),
            };
            return packed.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// Rebuilds the item from a packed container and must read the same fields Pack writes.
        /// Dates are parsed with the invariant culture to match how they were written.
        /// </summary>
        public CalendarItem(PackedCalendarItem packed, PackingContext packingContext) : base(packed.Parent, packingContext) {
            UnderliningExpression = packingContext.Unpack<TemplateString>(packed.UnderliningExpression);
            StarringExpression = packingContext.Unpack<TemplateString>(packed.StarringExpression);
            BlockedDaysExpression = packingContext.Unpack<TemplateString>(packed.BlockedDaysExpression);
            ReadOnlyDaysExpression = packingContext.Unpack<TemplateString>(packed.ReadOnlyDaysExpression);
            specialTrinkets = Unpacker.Unpack<TrinketDictionary>(packed.StylingTrinkets, packingContext);
            StartDate = DateTime.TryParse(packed.StartDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out var startDateParsed)
                ? startDateParsed : null;
            EndDate = DateTime.TryParse(packed.EndDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out var endDateParsed)
                ? endDateParsed : null;
            // Unlike the optional dates, a missing or malformed selected date makes Parse throw.
            SelectedDate = DateTime.Parse(packed.SelectedDate, CultureInfo.InvariantCulture);
            LargeTextTemplate = packingContext.Unpack<TemplateString>(packed.LargeText);
            SmallTextTemplate = packingContext.Unpack<TemplateString>(packed.SmallText);
            hasDayEntriesReference = HasTableVariableReference(UnderliningExpression) || HasTableVariableReference(StarringExpression);
            // The packed blurb list is read and then discarded, which keeps the container's
            // contents consumed.
            Unpacker.UnpackMany<SubworkflowErrandBlurb>(packed.Blurbs, packingContext).ToList();
            // Blurbs are recalculated lazily from the templates, as in the other constructors.
            blurbs = new LazyAsync<IReadOnlyList<SubworkflowErrandBlurb>>(async () => (await CalculateBlurbs().ToListAsync()));
        }

        /// <summary>
        /// Writes the parent grid state, then version tag 1, then short-keyed fields in the order
        /// that Create reads them back.
        /// </summary>
        internal override async ValueTask WriteToJson(IJsonWriter writer, PackingContext context) {
            await writer.WriteParentAsync(() => base.WriteToJson(writer, context));
            writer.WriteVersionTag(1);

            await writer.WriteKnownObjectAsync("ue", UnderliningExpression, context);
            await writer.WriteKnownObjectAsync("se", StarringExpression, context);
            await writer.WriteKnownObjectAsync("be", BlockedDaysExpression, context);
            await writer.WriteKnownObjectAsync("re", ReadOnlyDaysExpression, context);
            await writer.WriteKnownObjectAsync("sp", await TrinketDictionary.Create(SpecialTrinkets), context);
            // Nullable dates are written through the null-conditional operator, so an absent date
            // stays absent and reads back as null.
            writer.WriteStringProperty("sd", StartDate?.ToString(CultureInfo.InvariantCulture));
            writer.WriteStringProperty("e", EndDate?.ToString(CultureInfo.InvariantCulture));
            writer.WriteStringProperty("s", SelectedDate.ToString(CultureInfo.InvariantCulture));
            await writer.WriteKnownObjectAsync("lt", LargeTextTemplate, context);
            await writer.WriteKnownObjectAsync("st", SmallTextTemplate, context);
            // As in Pack, an empty blurb list is written so the reader finds the key.
            await writer.WriteManyKnownAsync("b", new List<SubworkflowErrandBlurb>(), context);
        }

        /// <summary>
        /// Reads the parent, checks that the version tag is 1, reads the fields under the same keys
        /// WriteToJson uses, then constructs the item and completes it with CreateExtra.
        /// </summary>
        public static async Task<CalendarItem> Create(IJsonReader reader, PackingContext context) {
            var gridContainer = await reader.ReadParentAsync(() => GridItem.ReadFromJson(reader, context));
            reader.AssertVersionTag(1);

            var underliningExpression = await reader.ReadKnownObject<TemplateString>("ue", context);
            var starringExpression = await reader.ReadKnownObject<TemplateString>("se", context);
            var blockedDaysExpression = await reader.ReadKnownObject<TemplateString>("be", context);
            var readOnlyDaysExpression = await reader.ReadKnownObject<TemplateString>("re", context);
            var specialTrinkets = await reader.ReadKnownObject<TrinketDictionary>("sp", context);
            var startDateParsed = DateTime.TryParse(reader.ReadStringProperty("sd"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var s)
                ? s : (DateTime?)null;
            var endDateParsed = DateTime.TryParse(reader.ReadStringProperty("e"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var n)
                ? n : (DateTime?)null;
            var selectedDate = DateTime.Parse(reader.ReadStringProperty("s"), CultureInfo.InvariantCulture);
            var largeTextTemplate = await reader.ReadKnownObject<TemplateString>("lt", context);
            var smallTextTemplate = await reader.ReadKnownObject<TemplateString>("st", context);
            // The stored blurbs are read and dropped; the new item computes its own blurbs lazily.
            var _ = (await reader.ReadManyKnown<SubworkflowErrandBlurb>("b", context)).ToList();

            var calendar = new CalendarItem(
                gridContainer, context,
                underliningExpression, starringExpression, blockedDaysExpression, readOnlyDaysExpression,
                specialTrinkets,
                startDateParsed, endDateParsed, selectedDate,
                largeTextTemplate, smallTextTemplate);

            // Runs only after construction, so any extra grid state is applied to the fully
            // initialised calendar.
            await calendar.CreateExtra(gridContainer, context);
            return calendar;
        }

        /// <summary>
        /// Used only by Create, this constructor takes the selected date as parsed, without
        /// truncating it to midnight the way the template constructor does.
        /// </summary>
        internal CalendarItem(GridItemContainer container, PackingContext context,
                              TemplateString underliningExpression, TemplateString starringExpression, TemplateString blockedDaysExpression,
                              TemplateString readOnlyDaysExpression,
                              TrinketDictionary trinkets,
                              DateTime? startDate, DateTime? endDate, DateTime selectedDate,
                              TemplateString largeTextTemplate, TemplateString smallTextTemplate)
                              : base(container, context) {
            UnderliningExpression = underliningExpression;
            StarringExpression = starringExpression;
            BlockedDaysExpression = blockedDaysExpression;
            ReadOnlyDaysExpression = readOnlyDaysExpression;
            specialTrinkets = trinkets;
            StartDate = startDate;
            EndDate = endDate;
            SelectedDate = selectedDate;
            LargeTextTemplate = largeTextTemplate;
            SmallTextTemplate = smallTextTemplate;
            // Recomputed from the restored expressions because the flag itself is never
            // serialized.
            hasDayEntriesReference = HasTableVariableReference(UnderliningExpression) || HasTableVariableReference(StarringExpression);
            blurbs = new LazyAsync<IReadOnlyList<SubworkflowErrandBlurb>>(async () => (await CalculateBlurbs().ToListAsync()));
        }
    }
}
