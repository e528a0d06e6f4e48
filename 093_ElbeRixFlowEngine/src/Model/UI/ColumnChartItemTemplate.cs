/*
 * Describes a column chart whose bars come from the rows of a table variable, and turns that
 * description into a runtime chart item. Create resolves the prompt, axis labels and title for one
 * language and calls CreateDataSeries to read the table. It then evaluates the hide condition and
 * passes everything to a ColumnChartItem along with the template itself. GetNamesOfUsedVariables
 * reports the workflow variables the template reads.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class ColumnChartItemTemplate : InteractionItemTemplate, ITypeConvertable
    {
		/// <summary>
		/// Builds a new template with a freshly generated identity. The constructor at the end of
		/// the class rebuilds one from a type-converter container instead.
		/// </summary>
		public ColumnChartItemTemplate(
			LocalizedTemplateString prompt,
			bool showLabels,
			bool showTooltip,
			ChartSizeMode chartSize,
			VariableUsage source,
			string categoryColumn,
			bool showLegends,
			LocalizedTemplateString xAxisLabelTemplate,
			LocalizedTemplateString yAxisLabelTemplate,
			LocalizedTemplateString titleTemplate,
			List<ChartDataSerieTemplate> series) : base(Guid.NewGuid())
		{
			PromptTemplate = prompt;
			ShowLabels = showLabels;
			ShowTooltip = showTooltip;
			ChartSize = chartSize;
			Source = source;
			CategoryColumn = categoryColumn;
			ShowLegends = showLegends;
			XAxisLabelTemplate = xAxisLabelTemplate;
			YAxisLabelTemplate = yAxisLabelTemplate;
			TitleTemplate = titleTemplate;
			Series = series;
		}

		public LocalizedTemplateString PromptTemplate { get; }
		public bool ShowLabels { get; }
		public bool ShowTooltip { get; }
		public ChartSizeMode ChartSize { get; }
		public VariableUsage Source { get; }
		public string CategoryColumn { get; }
		public bool ShowLegends { get; }
		public LocalizedTemplateString XAxisLabelTemplate { get; }
		public LocalizedTemplateString YAxisLabelTemplate { get; }
		public LocalizedTemplateString TitleTemplate { get; }
		public List<ChartDataSerieTemplate> Series { get; }

		/// <summary>
		/// Each text template is resolved against the current trinkets for languageCode. The
		/// display flags and ChartSize are not copied into the item here; only the template
		/// instance is handed over with the resolved texts.
		/// </summary>
		public override async Task<InteractionItem> Create(
			ITrinketSpace trinkets,
			string languageCode,
			IInteractionItemHabitat habitat)
		{
			var prompt = await PromptTemplate.ResolveToString(trinkets, languageCode);

			 var xAxis = await XAxisLabelTemplate.ResolveToString(trinkets, languageCode);
			 var yAxis = await YAxisLabelTemplate.ResolveToString(trinkets, languageCode);
			 var title = await TitleTemplate.ResolveToString(trinkets, languageCode);

			var series = await this.CreateDataSeries(trinkets);
			var hide = await ConditionToHideTemplate.IsTruthy(trinkets);
			return new ColumnChartItem(
				this,
				prompt,
				xAxis,
				yAxis,
				title,
				series,
				hide);
		}

		/// <summary>
		/// Yields names from the hide condition, the text templates and the root name of Source.
		/// Names are not deduplicated, so one name can appear more than once.
		/// </summary>
		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			foreach(var v in ConditionToHideTemplate.GetNamesOfUsedVariables())
			{
				yield return v;
			}

			foreach (var v in PromptTemplate.GetNamesOfUsedVariables())
			{
				yield return v;
			}
			foreach (var v in XAxisLabelTemplate.GetNamesOfUsedVariables())
			{
				yield return v;
			}
			foreach (var v in YAxisLabelTemplate.GetNamesOfUsedVariables())
			{
				yield return v;
			}
			foreach (var v in TitleTemplate.GetNamesOfUsedVariables())
			{
				yield return v;
			}
			if(!string.IsNullOrEmpty (Source?.RootName))
			{
				yield return Source.RootName;
			}

			foreach (var v in PromptTemplate.GetNamesOfUsedVariables())
			{
				yield return v;
			}
		}



		/// <summary>
		/// Returns one collection per series. The list is empty when Source is null, Series is null
		/// or empty, or CategoryColumn is blank. It is also empty when Source does not resolve to a
		/// TableTrinket.
		/// </summary>
		public async Task<List<ChartDataSerieCollection>> CreateDataSeries(ITrinketSpace space)
		{
			
			TableTrinket table = default;
			var output = new Dictionary<Guid, ChartDataSerieCollection>();

			var ready = Source != null && this.Series != null && this.Series.Any() && !string.IsNullOrWhiteSpace(this.CategoryColumn);
			if (ready)
			{
				table = (await Source.ResolveTrinket(space)) as TableTrinket;
				ready = table != null;
			}

			if(ready)
			{
				
				// Every series gets a collection, including inactive ones, which stay empty and
				// get no legend. Dictionary.Add throws if two series share an Identity.
				Series?.ForEach(s =>
				{
					output.Add(s.Identity ,new ChartDataSerieCollection());
				});

				
				using (var reader = await table.GetReader())
				{
					// Values are read through a trinket space bound to the reader, so each Read
					// below sees the current row.
					var tableReaderSpace = new TableReaderTrinketSpace(reader, table.FieldNames);

					while (await reader.Read())
					{
						// For a row with category "Q1" and a series whose value column yields 12,
						// that series gets the item ("Q1", "12"). A row whose category is
						// non-simple or blank is skipped for every series, and a non-simple value
						// is skipped only for its series.
						foreach (var serie in Series.Where(s => s.Active))
						{
							var cat = await tableReaderSpace.Read(this.CategoryColumn);
							var catValue = cat.IsSimple() ? cat.ToString() : string.Empty;
							if (!string.IsNullOrWhiteSpace(catValue))
							{

								var vc = await serie.ValueColumn.ResolveTrinket(tableReaderSpace);
								if(vc.IsSimple())
								{
									output[serie.Identity].Serie.Add(new ChartDataSerieDataItem(catValue, vc.ToString()));
								}
							}
						}
				
					}
				}

				// The legend text is the string form of the series' value column reference.
				foreach (var serie in Series.Where(s => s.Active))
				{
					output[serie.Identity].SetLegend(serie.ValueColumn.ToString());
				}
				
			}

			return new List<ChartDataSerieCollection>(output.Select(o => o.Value));
		}

		/// <summary>
		/// Rebuilds the template from a converter container, copying Series into a new list.
		/// </summary>
		public ColumnChartItemTemplate(
			ColumnChartItemTemplateContainer container, PackingContext context) : base(container.Parent, context)
		{
			PromptTemplate = container.Prompt;
			ShowLabels = container.ShowLabels;
			ShowTooltip = container.ShowTooltip;
			this.ChartSize = container.ChartSize;
			Source = container.Source;
			CategoryColumn = container.CategoryColumn;
			Series = container.Series.ToList();
			ShowLegends = container.ShowLegends;
			XAxisLabelTemplate = container.XAxisLabel;
			YAxisLabelTemplate = container.YAxisLabel;
			TitleTemplate = container.Title;
		}


	}
}
