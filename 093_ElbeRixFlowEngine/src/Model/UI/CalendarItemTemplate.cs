/*
 * Describes a calendar shown as a grid and builds a CalendarItem from it. Create resolves the
 * optional start and end limits and picks a selected day with GetSelectedDate. The grid base then
 * produces columns, keeper trinkets and rows, with rows read through a memorizing space chained in
 * front of the caller's trinkets. IsDateBlocked decides blocked days by evaluating
 * BlockedDaysExpression against selectedDay and the special trinkets only. Settings arrive as
 * direct arguments, a type-conversion container or a packed container, and Pack and the packed
 * constructor must stay field-for-field in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json;

using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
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
		/// <summary>
		/// Names of trinkets copied from the caller's space into the dictionary built by
		/// GetSpecialTrinkets; packed under StylingTrinketNames.
		/// </summary>
		private readonly string[] specialTrinketNames;

		/// <summary>
		/// Calendars always pass false and GridRowHeight.Medium to the grid base instead of taking
		/// them as arguments. specialTrinketNames is copied into an array, so later changes to the
		/// caller's sequence are not seen.
		/// </summary>
		public CalendarItemTemplate(
			TemplateString underliningExpression,
			TemplateString starringExpression,
			TemplateString startDate,
			TemplateString endDate,
			TemplateString blockedDaysExpression,
			TemplateString selectedDate,
			TemplateString readOnlyDays,
			LocalizedTemplateString largeText,
			LocalizedTemplateString smallText,
			IEnumerable<string> specialTrinketNames,
			string outputVariableName,
			LocalizedTemplateString prompt,
			Model.Variables.VariableUsage sourceOrNull,
			IEnumerable<GridColumnTemplate> columnTemplates,
			IEnumerable<Guid> writeOrder,
			IEnumerable<string> keeperTrinketNames,
			IEnumerable<string> extraTrinketNames,
			IEnumerable<SubTaskItemBlurbTemplate> blurbTemplates,
			bool allowAdd,
			bool allowDelete,
			bool useChangeTracking,
			bool isSelectable,
			bool multiSelect,
			TemplateString itemStyle,
			ReloadMergeStrategy reloadMergeStrategy,
			string identifierColumnName)
			: base(
				outputVariableName,
				prompt,
				sourceOrNull,
				columnTemplates,
				writeOrder,
				keeperTrinketNames,
				extraTrinketNames,
				allowAdd,
				allowDelete,
				useChangeTracking,
				isSelectable,
				multiSelect,
				false,
				itemStyle,
				GridRowHeight.Medium,
				reloadMergeStrategy,
				identifierColumnName)
		{
			this.UnderliningExpression = underliningExpression;
			this.StarringExpression = starringExpression;
			this.StartDate = startDate;
			this.EndDate = endDate;
			this.BlockedDaysExpression = blockedDaysExpression;
			this.SelectedDate = selectedDate;
			this.ReadOnlyDays = readOnlyDays;
			this.specialTrinketNames = specialTrinketNames.ToArray();

			this.LargeText = largeText;
			this.SmallText = smallText;
			this.BlurbTemplates = blurbTemplates;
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

		public IEnumerable<SubTaskItemBlurbTemplate> BlurbTemplates { get; private set; }

		public IEnumerable<string> SpecialTrinketNames { get { return this.specialTrinketNames; } }
		
		public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			DateTime? startDate = null;
			DateTime? endDate = null;

			// Both limits share one try. If the start conversion throws, the end is never
			// resolved, while a failing end still leaves a resolved start in place. A null or
			// empty template leaves that limit unset.
			try
			{
				// The lifted comparison is true only when StartDate is non-null and not empty; a
				// null template yields null, which does not equal true.
				if (!this.StartDate?.IsEmpty == true)
				{
					var trinket = await this.StartDate.ResolveToTrinket(trinkets);
					startDate = TrinketConvert.ConvertToDateTimeTrinket(trinket).Value;
				}
				if (!this.EndDate?.IsEmpty == true)
				{
					var trinket = await this.EndDate.ResolveToTrinket(trinkets);
					endDate = TrinketConvert.ConvertToDateTimeTrinket(trinket).Value;
				}
			}
			catch (TrinketConversionException)
			{
				//ignore, will just not def the calendar limits
			}

			var selectedDate = await this.GetSelectedDate(trinkets, startDate, endDate);

			var columns = await this.GetColumns(trinkets, languageCode);
			var keepers = await this.GetKeepers(trinkets);
			// Rows are built through the memorizing space placed in front of the caller's
			// trinkets, and the same memorizing instance is handed to the item.
			var memorizing = new MemorizingTrinketSpace(keepers);
			var rows = await this.GetRows(memorizing.Chain(trinkets), columns);

			// LargeText and SmallText are taken as plain translations through
			// GetTranslationOrDefault, unlike Prompt, which is resolved against the trinkets.
			return new CalendarItem(
				this,
				habitat,
				await this.GetSpecialTrinkets(trinkets),
				memorizing,
				columns,
				rows,
				await this.Prompt.ResolveToString(trinkets, languageCode),
				startDate,
				endDate,
				selectedDate,
				this.LargeText.GetTranslationOrDefault(languageCode),
				this.SmallText.GetTranslationOrDefault(languageCode),
				languageCode,
				await this.ConditionToHideTemplate.IsTruthy(trinkets));
		}

		/// <summary>
		/// Builds a dictionary by reading each special trinket name from the given space;
		/// IsDateBlocked calls this again for every day it tests.
		/// </summary>
		protected Task<TrinketDictionary> GetSpecialTrinkets(ITrinketSpace trinkets)
		{
			return TrinketDictionary.Create(this.specialTrinketNames, name => trinkets.Read(name));
		}

		/// <summary>
		/// Returns the requested SelectedDate when it converts and passes the checks. Otherwise it
		/// searches outward from today for the nearest allowed day, trying the later day before the
		/// earlier one at each distance.
		/// </summary>
		private async Task<DateTime> GetSelectedDate(ITrinketSpace trinkets, DateTime? startDate, DateTime? endDate)
		{
			{
				// The inner block scopes this candidate, so the fallback search below starts from
				// today, not from the requested date. A failed conversion keeps today as the
				// candidate.
				var selectedDate = DateTime.Now.Date;
				try
				{
					if (this.SelectedDate != null && !this.SelectedDate.IsEmpty)
					{
						var trinket = await this.SelectedDate.ResolveToTrinket(trinkets);
						selectedDate = TrinketConvert.ConvertToDateTimeTrinket(trinket).Value;
					}
				}
				catch (TrinketConversionException)
				{
					//ignore
				}
				// The candidate is kept only if it is not blocked and lies within the inclusive
				// start and end bounds; a missing bound places no limit.
				if (!(await this.IsDateBlocked(selectedDate, trinkets) || (startDate.HasValue && selectedDate < startDate.Value) || (endDate.HasValue && selectedDate > endDate.Value)))
				{
					return selectedDate;
				}
			}

			// Each side stops once it passes its bound, and a side is marked finished from the
			// start when today already lies beyond that bound. Example: today Jan 10, start Jan
			// 12, end Jan 20, nothing blocked. startReached is true, offsets 0 and 1 give days
			// before the start, and offset 2 returns Jan 12.
			var today = DateTime.Now.Date;
			var startReached = startDate.HasValue && today < startDate.Value;
			var endReached = endDate.HasValue && today > endDate.Value;
			int offset = 0;
			while (true)
			{
				if (!endReached)
				{
					var after = today.AddDays(offset);

					var beforeStartDate = startDate.HasValue && after < startDate.Value;
					endReached = endDate.HasValue && after > endDate.Value;
					if (!await this.IsDateBlocked(after, trinkets) && !endReached && !beforeStartDate)
					{
						return after;
					}
				}

				// This is the backward step, and at offset 0 it tests today a second time. Here
				// the flag named beforeStartDate holds whether the day lies after endDate.
				if (!startReached)
				{
					var after = today.AddDays(-offset);

					var beforeStartDate = endDate.HasValue && after > endDate.Value;
					startReached = startDate.HasValue && after < startDate.Value;
					if (!await this.IsDateBlocked(after, trinkets) && !startReached && !beforeStartDate)
					{
						return after;
					}
				}

				// Gives up when both directions have passed their bounds. The step limit is what
				// ends the search when a side has no bound and every day tried is blocked.
				if ((startReached && endReached) || offset > 10000)
				{
					throw new Exception("No selectable date");
				}

				offset++;
			}
		}

		/// <summary>
		/// selectedDay holds the tested date and is combined with the special trinkets. The
		/// expression sees only this space, not the full trinket space passed to Create.
		/// </summary>
		private async Task<bool> IsDateBlocked(DateTime date, ITrinketSpace trinkets)
		{
			var specialTrinketsWithSelectedDay = new ChainedTrinketSpace(
				new TrinketDictionary("selectedDay", new DateTimeTrinket(date)),
				await this.GetSpecialTrinkets(trinkets));
			
			return await this.BlockedDaysExpression.IsTruthy(specialTrinketsWithSelectedDay);
		}

		/// <summary>
		/// Base names come first, and the special trinket names are yielded directly since they are
		/// read by name. BlurbTemplates may be null and then adds nothing; duplicates are not
		/// removed.
		/// </summary>
		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			foreach (var name in base.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.UnderliningExpression.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.StarringExpression.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.StartDate.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.EndDate.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.BlockedDaysExpression.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.ReadOnlyDays.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.SelectedDate.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.specialTrinketNames)
			{
				yield return name;
			}
			foreach (var name in this.LargeText.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in this.SmallText.GetNamesOfUsedVariables())
			{
				yield return name;
			}
			foreach (var name in (this.BlurbTemplates?.SelectMany(b => b.GetNamesOfUsedVariables())) ?? Enumerable.Empty<string>())
			{
				yield return name;
			}
		}

		/// <summary>
		/// Mirror of Pack: ReadOnlyDaysExpression feeds ReadOnlyDays, and StylingTrinketNames feeds
		/// the special names through its Thing property.
		/// </summary>
		public CalendarItemTemplate(PackedCalendarItemTemplate packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			this.UnderliningExpression = packingContext.Unpack<TemplateString>(packed.UnderliningExpression);
			this.StarringExpression = packingContext.Unpack<TemplateString>(packed.StarringExpression);
			this.StartDate = packingContext.Unpack<TemplateString>(packed.StartDate);
			this.EndDate = packingContext.Unpack<TemplateString>(packed.EndDate);
			this.BlockedDaysExpression = packingContext.Unpack<TemplateString>(packed.BlockedDaysExpression);
			this.ReadOnlyDays = packingContext.Unpack<TemplateString>(packed.ReadOnlyDaysExpression);
			this.SelectedDate = packingContext.Unpack<TemplateString>(packed.SelectedDate);
			this.specialTrinketNames = packed.StylingTrinketNames.Thing.ToArray();
			this.LargeText = packingContext.Unpack<LocalizedTemplateString>(packed.LargeText);
			this.SmallText = packingContext.Unpack<LocalizedTemplateString>(packed.SmallText);
		    this.BlurbTemplates = Unpacker.UnpackMany<SubTaskItemBlurbTemplate>(packed.Blurbs, packingContext);
		}

		/// <summary>
		/// Container fields map under different names, BlockedDates and ReadonlyDates, and the base
		/// is built from container.Parent without the packing context.
		/// </summary>
		public CalendarItemTemplate(CalendarItemTemplateContainer container, PackingContext context)
			: base(container.Parent)
		{
			this.UnderliningExpression = container.UnderliningExpression;
			this.StarringExpression = container.StarringExpression;
			this.StartDate = container.StartDate;
			this.EndDate = container.EndDate;
			this.BlockedDaysExpression = container.BlockedDates;
			this.ReadOnlyDays = container.ReadonlyDates;
			this.SelectedDate = container.SelectedDate;
			this.specialTrinketNames = container.SpecialTrinketNames.ToArray();
			this.LargeText = container.LargeText;
			this.SmallText = container.SmallText;
			BlurbTemplates = container.BlurbTemplates;
		}

		/// <summary>
		/// A null BlurbTemplates is packed as an empty sequence rather than failing.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedCalendarItemTemplate
			{
				UnderliningExpression = packingContext.Pack(this.UnderliningExpression),
				StarringExpression = packingContext.Pack(this.StarringExpression),
				StartDate = packingContext.Pack(this.StartDate),
				EndDate = packingContext.Pack(this.EndDate),
				BlockedDaysExpression = packingContext.Pack(this.BlockedDaysExpression),
				ReadOnlyDaysExpression = packingContext.Pack(this.ReadOnlyDays),
				SelectedDate = packingContext.Pack(this.SelectedDate),
				StylingTrinketNames = this.specialTrinketNames.ToList(),
				LargeText = packingContext.Pack(this.LargeText),
				SmallText = packingContext.Pack(this.SmallText),
				Blurbs = Packer.PackMany(this.BlurbTemplates?.Cast<ICanBePacked>() ?? Enumerable.Empty<ICanBePacked>(), packingContext),
			}.WithParent(base.Pack(packingContext));
		}
	}
}
