/*
 * Web API endpoint, behind the portal session filter, that returns a portlet's chart definition
 * for editing as a JavaScriptSerializer JSON string. It loads the chart by portlet id and copies
 * into ChartDefinitionDataModel the title, the X column, its single axis as YAxis, and every
 * series including Code. SaveChartController accepts the same shape back.
 */
using System;
using System.Linq;
using System.Web.Http;
using System.Web.Script.Serialization;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Repositories;
using ElbeRix.Portal.PortletPlugin.Chart.Models;
using ElbeRix.Portal.PortletPlugin.Chart.Services;

namespace ElbeRix.Portal.PortletPlugin.Chart.Controllers
{
    [PortalSessionActionFilter]
    public class GetChartForEditController : BaseApiController
    {
        private readonly ChartUnitOfWork _chartUnitOfWork;

        public GetChartForEditController(ChartUnitOfWork chartUnitOfWork)
        {
            if (chartUnitOfWork == null)
                throw new ArgumentNullException("chartUnitOfWork");

            _chartUnitOfWork = chartUnitOfWork;
        }

        public object Get(int id)
        {
            // SingleOrDefault throws if more than one chart has this portlet id.
            var chart = _chartUnitOfWork.ChartsRepository.Get().SingleOrDefault(x => x.PortletId == id);
            // A portlet with no chart yields a serialized empty model, with null YAxis and Series
            // and LeftSideX false.
            if (chart == null)
                return new JavaScriptSerializer().Serialize(new ChartDefinitionDataModel());
            // Single requires exactly one axis, which SaveChartController always writes. Zero or
            // several axes throw InvalidOperationException.
            var yAxis = chart.Axises.Single();

            var modelForEdit = new ChartDefinitionDataModel();
            modelForEdit.Title = chart.Title;
            modelForEdit.LeftSideX = chart.LeftSideX;
            modelForEdit.XAxis = chart.XAxisDataColumn;
            modelForEdit.YAxis = new YAxisModel
                    {
                        EndOnTick = yAxis.EndOnTick,
                        TickInterval = yAxis.TickInterval
                    };
            modelForEdit.Series = chart.Series.Select(x =>
                new SerieModel
                    {
                        Colour = x.Colour,
                        DataColumn = x.DataSetColumn,
                        Name = x.Name,
                        Type = x.Type,
                        Code = x.Code
                    }).ToList();

            return new JavaScriptSerializer().Serialize(modelForEdit);
        }
    }
}
