using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Languages;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	/// <summary>
	/// Defines a class that constructs <see cref="CalendarItem"/> objects suitable for the UI context,
	/// where runtime values are stored in <see cref="ITrinket"/> instances.
	/// </summary>
	public class CalendarItem : GridItem, ICanBePacked
	{
		/// <summary>
		/// Name of the variable to store selected day trinket.
		/// </summary>
		public const string SELECTED_DAY = "selectedDay";
		/// <summary>
		/// Name of the variable to store day entries trinket.
		/// </summary>
		private const string DAY_ENTRIES = "dayEntries";

		private readonly ITrinketSpace specialTrinkets;
		private bool hasDayEntriesReference;
		private bool isSelectable;
		private bool blurbsHaveDayEntriesReference;
		private readonly String languageCode;

		private Dictionary<DateTime, TableTrinket> cachedDayEntries = new Dictionary<DateTime, TableTrinket> ();

		/// <summary>
		/// Initializes a new instance of the <see cref="CalendarItem"/> class.
		/// </summary>
		internal CalendarItem(
			CalendarItemTemplate template,
			IInteractionItemHabitat habitat,
			ITrinketSpace stylingTrinkets,
			ITrinketSpace outerTrinkets,
			GridColumnCollection columns,
			GridRowCollection rows,
			string prompt,
			DateTime? startDate,
			DateTime? endDate,
			DateTime selectedDate,
			TemplateString largeTextTemplate,
			TemplateString smallTextTemplate,
			String languageCode)
			: base(template, habitat, outerTrinkets, columns, rows, prompt)
		{
			specialTrinkets = stylingTrinkets;
			UnderliningExpression = template.UnderliningExpression;
			StarringExpression = template.StarringExpression;
			BlockedDaysExpression = template.BlockedDaysExpression;
			ReadOnlyDaysExpression = template.ReadOnlyDays;
			StartDate = startDate;
			EndDate = endDate;
			// The time of day is dropped so the selected date matches the midnight-keyed
			// day-entries cache and the row dates parsed in CreateDayEntriesTableTrinket; with a
			// time part the lookups and row filter would miss.
			SelectedDate = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day);
			LargeTextTemplate = largeTextTemplate;
			SmallTextTemplate = smallTextTemplate;
			this.languageCode = languageCode;
			// Blurbs are resolved here, before hasDayEntriesReference is set; they still get the
			// day-entries table because GetSpecialTrinketSpace loads it whenever isblurb is true.
			RecalculateBlurbs();
			// Computed once per instance; day-entries tables are only built for styling when one
			// of these two expressions names the dayEntries variable.
			hasDayEntriesReference = HasTableVariableReference(UnderliningExpression) || HasTableVariableReference(StarringExpression);
		}

		/// <summary>
		/// The expression that determines which days should be underlined.
		/// </summary>
		public TemplateString UnderliningExpression { get; private set; }

		/// <summary>
		/// The expression that determines which days should have a star.
		/// </summary>
		public TemplateString StarringExpression { get; private set; }

		/// <summary>
		/// The expression that returns big test that should be shown next to the item.
		/// </summary>
		public TemplateString LargeTextTemplate { get; private set; }

		/// <summary>
		/// The expression that returns small test that should be shown next to the item.
		/// </summary>
		public TemplateString SmallTextTemplate { get; private set; }

		/// <summary>
		/// The start date as defined at design time of the calendar item.
		/// </summary>
		public DateTime? StartDate { get; set; }

		/// <summary>
		/// The end date as defined at design time of the calendar item.
		/// </summary>
		public DateTime? EndDate { get; set; }

		/// <summary>
		/// Defines whether a certain day should be blocked, i.e. not be selectable.
		/// </summary>
		public TemplateString BlockedDaysExpression { get; private set; }

		/// <summary>
		/// Defines whether a certain day should be read only not be selectable.
		/// </summary>
		public TemplateString ReadOnlyDaysExpression { get; private set; }

		/// <summary>
		/// The currently selected date (raw).
		/// </summary>
		public DateTime SelectedDate { get; set; }

		/// <summary>
		/// Gets the styling for a day.
		/// </summary>
		public string GetUnderlineStyleForDay(DateTime date)
		{
			// Day entries are requested, but only added when an expression refers to them, so
			// plain styling skips building the table.
			return UnderliningExpression.ResolveToString(GetSpecialTrinketSpace(date, true, false));
		}

		/// <summary>
		/// Gets the styling for a day.
		/// </summary>
		public string GetStarringStyleForDay(DateTime date)
		{
			return StarringExpression.ResolveToString(GetSpecialTrinketSpace(date, true, false));
		}

		/// <summary>
		/// Gets the blurbs used to communicate progress to the user.
		/// </summary>
		public IEnumerable<SubworkflowErrandBlurb> Blurbs { get; private set; }

		/// <summary>
		/// Gets whether a day is blocked.
		/// </summary>
		public bool IsBlockedDay(DateTime date)
		{
			// Blocked and read-only checks never see the dayEntries table, so those expressions
			// can only use selectedDay and the styling trinkets.
			return BlockedDaysExpression.IsTruthy(GetSpecialTrinketSpace(date, false, false));
		}

		/// <summary>
		/// Gets whether a day is Read only.
		/// </summary>
		public bool IsReadOnlyDay(DateTime date)
		{
			// The read-only expression may be absent; then no day is read-only.
			if(ReadOnlyDaysExpression != null)
				return ReadOnlyDaysExpression.IsTruthy(GetSpecialTrinketSpace (date, false, false));
			return false;
		}
		
		/// <summary>
		/// Computes a ui text by evaluating a template against a grid row.
		/// </summary>
		public string GetLargeItemText(GridRow row)
		{
			return LargeTextTemplate.ResolveToString(CreateRowTrinketSpace(row));
		}

		/// <summary>
		/// Computes a ui text by evaluating a template against a grid row.
		/// </summary>
		public string GetSmallItemText(GridRow row)
		{
			return SmallTextTemplate.ResolveToString(CreateRowTrinketSpace(row));
		}

		/// <summary>
		/// Read the calendar table into the local memory for quicker access.
		/// </summary>
		public void RecalculateBlurbs()
		{
			// A ProgrammerSanityException raised while resolving leaves the calendar with no
			// blurbs instead of failing.
			try {
				var template = (CalendarItemTemplate)Template;
				if (template.BlurbTemplates == null) {
					
					Blurbs = new List<SubworkflowErrandBlurb> ();
				} else {
				var selectedDateTrinketSpace = GetSpecialTrinketSpace (SelectedDate, true, true);
				// Each blurb is resolved here, once, against the captured trinket space, and later
				// enumerations of Blurbs reuse those results.
				Blurbs = Template.Cast<CalendarItemTemplate>().BlurbTemplates.Select(b => b.ResolveToBlurb(languageCode, selectedDateTrinketSpace)).ToList();
				}
			} catch (ProgrammerSanityException ) {
				Blurbs = new List<SubworkflowErrandBlurb>();
			}
		}

		private bool HasTableVariableReference(TemplateString expression)
		{
			return expression.AllSymbols.Any(symbol => symbol == DAY_ENTRIES);
		}

		private ITrinketSpace GetSpecialTrinketSpace(DateTime date, bool useDayEntries, bool isblurb)
		{
			var calendarSpecificTrinkets = new TrinketDictionary(
				SELECTED_DAY,
				new DateTimeTrinket(date));
			// Blurbs always get the day entries; styling gets them only when its expressions
			// reference them.
			if (useDayEntries && (hasDayEntriesReference || isblurb))
			{
				// load the entries of the blurb 
				if (!cachedDayEntries.ContainsKey(date))
					cachedDayEntries[date] = CreateDayEntriesTableTrinket(date);
				calendarSpecificTrinkets.Add(
					DAY_ENTRIES,
					cachedDayEntries[date]);
			}
			// Calendar-specific values come first in the chain, ahead of the styling trinkets.
			return new ChainedTrinketSpace(
				calendarSpecificTrinkets, specialTrinkets);
		}

		private ITrinketSpace CreateRowTrinketSpace(GridRow row)
		{
			return new ChainedTrinketSpace(new GridRowTrinketSpace(row, Columns), specialTrinkets);
		}

		/// <summary>
		/// Updates the calculated result due to a change of the referenced data table.
		/// </summary>
		public void UpdateCachedDayEntries()
		{
			// Remove entries
			cachedDayEntries.Remove(SelectedDate);
		}

		/// <summary>
		/// Builds an in-memory table of the visible rows whose first cell parses, with the
		/// invariant culture, to exactly this date, for example "2014-03-05" matching 5 March at
		/// midnight. Rows that fail to parse are skipped.
		/// </summary>
		private TableTrinket CreateDayEntriesTableTrinket(DateTime date)
		{
			var tableFactory = TableTrinketFactory.StoreInMemoryFactory();
			var dayRowsFromErrand = Rows.VisibleRows
				.Where(r =>
				{
					DateTime rowDate;
					return DateTime.TryParse(r[0].AsText().DisplayText, CultureInfo.InvariantCulture, DateTimeStyles.None, out rowDate) && rowDate == date;
				});

			// Only columns with an output name become table columns, and the same name list is
			// given to the reader and the factory.
			var columnNames = Columns.Where(c => !string.IsNullOrEmpty(c.OutputName)).Select(c => c.OutputName);
			var reader = new RecordTrinketEnumerableReader(
				dayRowsFromErrand.Select(r => r.ToRecordTrinket(Columns, false, GridItemTemplate)),
				columnNames);
			return tableFactory.CreateTableTrinket(reader, columnNames);
		}

		/// <summary>
		/// Packs this instance into a <see cref="PackingContainer"/> instance.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedCalendarItem
			       	{
			       		UnderliningExpression = packingContext.Pack(UnderliningExpression),
			       		StarringExpression = packingContext.Pack(StarringExpression),
			       		BlockedDaysExpression = packingContext.Pack(BlockedDaysExpression),
			       		ReadOnlyDaysExpression = packingContext.Pack(ReadOnlyDaysExpression),
			       		StylingTrinkets = new TrinketDictionary(specialTrinkets).Pack(packingContext),
			       		StartDate = StartDate.HasValue ? StartDate.Value.ToString(CultureInfo.InvariantCulture) : string.Empty,
			       		EndDate = EndDate.HasValue ? EndDate.Value.ToString(CultureInfo.InvariantCulture) : string.Empty,
			       		SelectedDate = SelectedDate.ToString(CultureInfo.InvariantCulture),
			       		LargeText = packingContext.Pack(LargeTextTemplate),
			       		SmallText = packingContext.Pack(SmallTextTemplate),
			       		Blurbs = Blurbs.Cast<ICanBePacked>().PackMany(packingContext),
			       	}.WithParent(base.Pack(packingContext));
		}
        /// <summary>
        /// Recreates an instance of <see cref="CalendarItem"/> from a packed container.
        /// </summary>
        public CalendarItem(PackedCalendarItem packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            UnderliningExpression = packingContext.Unpack<TemplateString>(packed.UnderliningExpression);
            StarringExpression = packingContext.Unpack<TemplateString>(packed.StarringExpression);
            BlockedDaysExpression = packingContext.Unpack<TemplateString>(packed.BlockedDaysExpression);
            ReadOnlyDaysExpression = packingContext.Unpack<TemplateString>(packed.ReadOnlyDaysExpression);
            specialTrinkets = packed.StylingTrinkets.Unpack<TrinketDictionary>(packingContext);

            DateTime startDate;
            // Any unparsable stored value becomes null rather than an error.
            StartDate = DateTime.TryParse(packed.StartDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out startDate) ? startDate : (DateTime?) null;
            DateTime endDate;
            EndDate = DateTime.TryParse(packed.EndDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out endDate) ? endDate : (DateTime?) null;
            
            // Unlike the start and end dates, the selected date must be present and parsable;
            // Parse throws otherwise.
            SelectedDate = DateTime.Parse(packed.SelectedDate, CultureInfo.InvariantCulture);
            LargeTextTemplate = packingContext.Unpack<TemplateString>(packed.LargeText);
            SmallTextTemplate = packingContext.Unpack<TemplateString>(packed.SmallText);
            // Recomputed rather than packed, because it follows from the two expressions.
            hasDayEntriesReference = HasTableVariableReference(UnderliningExpression) || HasTableVariableReference(StarringExpression);
            // Blurbs are restored as packed and not recalculated, so they keep the values from
            // pack time.
            Blurbs = packed.Blurbs.UnpackMany<SubworkflowErrandBlurb>(packingContext);
        }
	}
}
