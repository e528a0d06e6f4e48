/*
 * Serves one portlet's chart as a JSON string. Get loads the portlet, takes its single query,
 * resolves session parameters in it, runs it through ChartService and passes the column-keyed
 * results to BuildChart. BuildChart reads the chart settings stored for that portlet and
 * translates the title and series names into the session language. It then assembles an anonymous
 * object with colors, title, xAxis, plotOptions and series, which JavaScriptSerializer turns into
 * the returned text. GetChartType turns each stored series type into a chart type string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Script.Serialization;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Repositories;
using ElbeRix.Portal.PortletPlugin.Chart.Services;
using ElbeRix.Portal.TranslationEngine;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services.Query;
using DalEntities = ElbeRix.Portal.PortletPlugin.Chart.DAL.Entities;
using PortalEntities = ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.PortletPlugin.Chart.Controllers
{
    [PortalSessionActionFilter]
    public class GetChartController : BaseApiController
    {
        private readonly PortalUnitOfWork _portalUnitOfWork;
        private readonly ChartUnitOfWork _chartUnitOfWork;
        private readonly ChartService _chartService;
        private readonly IQueryParametrizationService _queryParametrizationService;
        private readonly ITranslationService _translationService;


        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException before any
        /// field is assigned.
        /// </summary>
        public GetChartController(PortalUnitOfWork portalUnitOfWork,
            ChartUnitOfWork chartUnitOfWork,
            ChartService chartService,
            IQueryParametrizationService queryParametrizationService,
            ITranslationService translationService)
        {
            if (portalUnitOfWork == null)
                throw new ArgumentNullException("portalUnitOfWork");
            if (chartUnitOfWork == null)
                throw new ArgumentNullException("chartUnitOfWork");
            if (chartService == null)
                throw new ArgumentNullException("chartService");
            if (queryParametrizationService == null)
                throw new ArgumentNullException("queryParametrizationService");
            if (translationService == null)
                throw new ArgumentNullException("translationService");

            _portalUnitOfWork = portalUnitOfWork;
            _chartUnitOfWork = chartUnitOfWork;
            _chartService = chartService;
            _queryParametrizationService = queryParametrizationService;
            _translationService = translationService;
        }

        public string Get(int id)
        {
            var portlet = _portalUnitOfWork.PortletRepository.GetById(id);
            // Single throws unless the portlet has exactly one query, so a portlet with none or
            // several fails here.
            var query = portlet.Queries.Single();
            var connectorId = query.ConnectorId;
            // The query text is resolved against the current session before it reaches the
            // connector.
            var resolvedQuery = _queryParametrizationService.Parameterize(query.Value, Session);
            var graphData =
                _chartService.GetData(Token, Environment, connectorId, resolvedQuery, Session.UserName);

            var serializer = new JavaScriptSerializer();
            var data = BuildChart(portlet, graphData);
            string dataString = serializer.Serialize(data);

            return dataString;
        }

        private object BuildChart(PortalEntities.Portlet portlet, Dictionary<string, List<string>> graphData)
        {
            // SingleOrDefault gives null when no chart row matches the portlet, but throws if two
            // rows share the same PortletId.
            var result = _chartUnitOfWork.ChartsRepository.Get()
                .SingleOrDefault(x => x.PortletId == portlet.Id);

            // Without stored chart settings the client still receives valid JSON, carrying only an
            // "Error!" title.
            if (result == null)
                return new
                {
                    title = new
                    {
                        text = "Error!",
                    },
                };
            // Exactly one axis is expected. Its EndOnTick feeds showInLegend and its TickInterval
            // feeds pointInterval below.
            var axis = result.Axises.Single();

            // The stored title is passed as the fallback, and a blank translation is replaced by
            // the stored title as well.
            var translatedTitle = _translationService.GetTranslation(
                TranslationCodes.Title(portlet.Code),
                Session.Language,
                result.Title);

            // Declared dynamic so the loop can call Add on the anonymous object's lists. Both
            // lists start empty and grow in series order, so colors[i] belongs to series[i]. The
            // x-axis categories are the raw strings of the column named by XAxisDataColumn; if the
            // query returned no such column, the indexer throws KeyNotFoundException.
            dynamic chartModel = new
            {
                colors = new List<string>(),
                title = new
                {
                    text = string.IsNullOrWhiteSpace(translatedTitle) ? result.Title : translatedTitle,
                },
                xAxis = new
                {
                    categories = graphData[result.XAxisDataColumn],
                },
                plotOptions = new
                {
                    series = new
                    {
                        showInLegend = axis.EndOnTick,
                        pointInterval = axis.TickInterval,
                    }
                },
                series = new List<dynamic>(),
            };

            foreach (var serie in result.Series)
            {
                chartModel.colors.Add(serie.Colour);

                var translatedSerieName = _translationService.GetTranslation(
                    TranslationCodes.SerieName(serie.Code),
                    Session.Language,
                    serie.Name);

                // Values come from the column named by DataSetColumn and go through double.Parse
                // in the current culture. Select is lazy, so a non-numeric cell throws
                // FormatException during serialization in Get, not here. A missing column throws
                // KeyNotFoundException at once.
                chartModel.series.Add(new
                {
                    name = string.IsNullOrWhiteSpace(translatedSerieName) ? serie.Name : translatedSerieName,
                    type = GetChartType((SerieTypeEnum) serie.Type, result.LeftSideX),
                    data = graphData[serie.DataSetColumn].Select(double.Parse),
                });
            }

            return chartModel;
        }

        /// <summary>
        /// For example, GenericBar with leftSideX true gives "bar", and SoftLine gives "spline".
        /// </summary>
        private string GetChartType(SerieTypeEnum type, bool leftSideX)
        {
            switch (type)
            {
                case SerieTypeEnum.GenericBar:
                    // Only bar series depend on the chart's LeftSideX flag: true gives "bar" and
                    // false gives "column".
                    if (leftSideX)
                        return "bar";
                    else
                        return "column";
                case SerieTypeEnum.OrdinaryLine:
                    return "line";
                case SerieTypeEnum.SoftLine:
                    return "spline";
                // A stored Type outside the three enum members, such as 3, ends up here and fails
                // the whole request.
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }
    }
}
