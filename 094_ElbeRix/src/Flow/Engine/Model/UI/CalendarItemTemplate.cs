/*
 * Builds the runtime calendar grid item from expression templates and packs and unpacks those
 * templates. Create resolves the optional start and end bounds from the trinket space, picks a
 * selected date inside them, builds columns and rows through the grid base class, and passes
 * everything to CalendarItem. The special trinket names are read into a dictionary that goes both
 * to the item and into the blocked-day test. Pack and the packed constructor mirror each other
 * field by field, and the names travel in the packed StylingTrinketNames field.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public class CalendarItemTemplate : GridItemTemplate, ICanBePacked
	{
		private string[] specialTrinketNames;
		private IEnumerable<SubTaskItemBlurbTemplate> blurbTemplates;


		public CalendarItemTemplate(TemplateString underliningExpression,
			TemplateString starringExpression, TemplateString startDate,
			TemplateString endDate, TemplateString blockedDaysExpression,
			TemplateString selectedDate, TemplateString readOnlyDays,
			LocalizedTemplateString largeText, LocalizedTemplateString smallText,
			IEnumerable<string> specialTrinketNames, string outputVariableName,
			LocalizedTemplateString prompt, VariableUsage sourceOrNull,
			IEnumerable<GridColumnTemplate> columnTemplates, IEnumerable<Guid> writeOrder,
			IEnumerable<string> keeperTrinketNames, IEnumerable<string> extraTrinketNames,
			IEnumerable<SubTaskItemBlurbTemplate> blurbTemplates, bool allowAdd, bool allowDelete,
			bool useChangeTracking, bool isSelectable, bool multiSelect,
			TemplateString itemStyle)
			: base(outputVariableName, prompt, sourceOrNull, columnTemplates, writeOrder,
			keeperTrinketNames, extraTrinketNames, allowAdd, allowDelete, useChangeTracking,
			isSelectable, multiSelect, itemStyle)
		{
			UnderliningExpression = underliningExpression;
			StarringExpression = starringExpression;
			StartDate = startDate;
			EndDate = endDate;
			BlockedDaysExpression = blockedDaysExpression;
			SelectedDate = selectedDate;
			ReadOnlyDays = readOnlyDays;
			// The names are copied into an array here, so later changes to the caller's sequence
			// do not affect this template.
			this.specialTrinketNames = specialTrinketNames.ToArray();
			LargeText = largeText;
			SmallText = smallText;
			// Unlike the names, the blurb sequence is kept without being materialized.
			this.blurbTemplates = blurbTemplates;
		}


		public TemplateString UnderliningExpression { get; private set; }
		public TemplateString StarringExpression { get; private set; }
		public TemplateString StartDate { get; private set; }
		public TemplateString EndDate { get; private set; }
		public TemplateString BlockedDaysExpression { get; private set; }
		public TemplateString ReadOnlyDays { get; private set; }
		public TemplateString SelectedDate { get; private set; }
		public LocalizedTemplateString LargeText { get; private set; }
		public LocalizedTemplateString SmallText { get; private set; }
		public IEnumerable<string> SpecialTrinketNames
		{
			get
			{
				return this.specialTrinketNames;
			}
		}
		public IEnumerable<SubTaskItemBlurbTemplate> BlurbTemplates
		{
			get
			{
				return blurbTemplates;
			}
		}


		internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode,
			IInteractionItemHabitat habitat)
		{
			// A null bound means that side of the calendar is open; GetSelectedDate treats null as
			// no limit.
			DateTime? startDate = null;
			DateTime? endDate = null;

			// A value that cannot be converted to a date leaves the bound null instead of failing
			// item creation; EndDate below follows the same rule.
			try
			{
				if (StartDate != null && !StartDate.IsEmpty)
				{
					startDate = StartDate.ResolveToTrinket(trinkets).Convert<DateTimeTrinket>().Value;
				}
			}
			catch (TrinketConversionException)
			{
			}

			try
			{
				if (EndDate != null && !EndDate.IsEmpty)
				{
					endDate = EndDate.ResolveToTrinket(trinkets).Convert<DateTimeTrinket>().Value;
				}
			}
			catch (TrinketConversionException)
			{
			}

			// The selected date depends on the bounds just resolved, so it must be computed after
			// them.
			var selectedDate = GetSelectedDate(trinkets, startDate, endDate);

			var columns = GetColumns(trinkets, languageCode);
			var rows = GetRows(trinkets, columns);

			return new CalendarItem(this, habitat, GetSpecialTrinkets(trinkets), GetKeepers(trinkets),
				columns, rows, Prompt.ResolveToString(trinkets, languageCode), startDate, endDate,
				selectedDate, LargeText.GetTranslationOrDefault(languageCode),
				SmallText.GetTranslationOrDefault(languageCode), languageCode);
		}

		protected TrinketDictionary GetSpecialTrinkets(ITrinketSpace trinkets)
		{
			// Each special name is read from the current trinket space when the dictionary is
			// built.
			return new TrinketDictionary(specialTrinketNames, n => trinkets.Read(n));
		}

		private DateTime GetSelectedDate(ITrinketSpace trinkets, DateTime? startDate,
			DateTime? endDate)
		{
			// The default is today's local date with the time part removed; a configured
			// SelectedDate that fails conversion keeps this default.
			var selectedDate = DateTime.Now.Date;
			try
			{
				if (SelectedDate != null && !SelectedDate.IsEmpty)
				{
					selectedDate = SelectedDate.ResolveToTrinket(trinkets)
						.Convert<DateTimeTrinket>().Value;
				}
			}
			catch (TrinketConversionException)
			{
			}

			// The configured or default date is kept only if it is not blocked and lies within
			// whichever bounds are set.
			if (!(IsDateBlocked(selectedDate, trinkets) || (startDate != null && selectedDate < startDate)
				|| (endDate != null && selectedDate > endDate)))
			{                
				return selectedDate;
			}

			// The search restarts from today, not from the rejected date, and spreads outward one
			// day per step: later first, then earlier.
			selectedDate = DateTime.Now.Date;
			int i = 0;
			// If today is already before the start, the backward direction is closed from the
			// outset; likewise, a today after the end closes the forward direction.
			bool lowerBoundReached = startDate != null && selectedDate < startDate;
			bool upperBoundReached = endDate != null && selectedDate > endDate;
			while (true)
			{
				if (!upperBoundReached)
				{
					// For example, with today the 10th, no start, the end on the 12th and the 10th
					// and 11th blocked: at i=0 the 10th fails both ways, at i=1 the 11th fails,
					// and then the 9th is returned.
					var positiveDate = selectedDate.AddDays(i);
					bool lowerBoundRechedForPositiveDate = startDate != null && positiveDate < startDate;
					upperBoundReached = endDate != null && positiveDate > endDate;
					if (!IsDateBlocked(positiveDate, trinkets) && !upperBoundReached &&
							!lowerBoundRechedForPositiveDate)
						{
							return positiveDate;
						}
				}

				if (!lowerBoundReached)
				{
					var negativeDate = selectedDate.AddDays(-i);
					bool upperBoundReachedForNegativeDate = endDate != null && negativeDate > endDate;
					lowerBoundReached = startDate != null && negativeDate < startDate;
					if (!IsDateBlocked(negativeDate, trinkets) && !lowerBoundReached &&
						!upperBoundReachedForNegativeDate)
					{
						return negativeDate;
					}
				}

				// The loop gives up once both directions have passed their bounds, or after 10000
				// steps when a side has no bound.
				if ((lowerBoundReached && upperBoundReached) || i > 10000)
				{
					throw new Exception("No selectable date");
				}

				i++;
			}
		}

		private bool IsDateBlocked(DateTime date, ITrinketSpace trinkets)
		{
			// The candidate date is exposed to the expression as selectedDay, and the expression
			// is evaluated against a space built only from that entry and the special trinkets.
			TrinketDictionary selectedDaysTrinket = new TrinketDictionary("selectedDay",
				new DateTimeTrinket(date));
			ChainedTrinketSpace chain = new ChainedTrinketSpace(selectedDaysTrinket,
				GetSpecialTrinkets(trinkets));
			return BlockedDaysExpression.IsTruthy(chain);
		}

		/// <summary>
		/// Restores the state written by Pack; the Parent part goes to the grid base class.
		/// </summary>
		public CalendarItemTemplate(PackedCalendarItemTemplate packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			UnderliningExpression = packingContext.Unpack<TemplateString>(packed.UnderliningExpression);
			StarringExpression = packingContext.Unpack<TemplateString>(packed.StarringExpression);
			StartDate = packingContext.Unpack<TemplateString>(packed.StartDate);
			EndDate = packingContext.Unpack<TemplateString>(packed.EndDate);
			BlockedDaysExpression = packingContext.Unpack<TemplateString>(packed.BlockedDaysExpression);
			ReadOnlyDays = packingContext.Unpack<TemplateString>(packed.ReadOnlyDaysExpression);
			SelectedDate = packingContext.Unpack<TemplateString>(packed.SelectedDate);
			// The packed StylingTrinketNames field holds what this class keeps as
			// specialTrinketNames.
			specialTrinketNames = packed.StylingTrinketNames.Thing.ToArray();
			LargeText = packingContext.Unpack<LocalizedTemplateString>(packed.LargeText);
			SmallText = packingContext.Unpack<LocalizedTemplateString>(packed.SmallText);
			blurbTemplates = Unpacker
				.UnpackMany<SubTaskItemBlurbTemplate>(packed.Blurbs, packingContext);
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			// WithParent attaches the base template's packed data, which the packed constructor
			// later reads back through packed.Parent.
			return new PackedCalendarItemTemplate
			{
				UnderliningExpression = packingContext.Pack(UnderliningExpression),
				StarringExpression = packingContext.Pack(StarringExpression),
				StartDate = packingContext.Pack(StartDate),
				EndDate = packingContext.Pack(EndDate),
				BlockedDaysExpression = packingContext.Pack(BlockedDaysExpression),
				ReadOnlyDaysExpression =  packingContext.Pack(ReadOnlyDays),
				SelectedDate = packingContext.Pack(SelectedDate),
				StylingTrinketNames = specialTrinketNames.ToList(),
				LargeText = packingContext.Pack(LargeText),
				SmallText = packingContext.Pack(SmallText),
				Blurbs = Packer.PackMany(blurbTemplates.Cast<ICanBePacked>(), packingContext)
			}.WithParent(base.Pack(packingContext));
		}
	}
}
