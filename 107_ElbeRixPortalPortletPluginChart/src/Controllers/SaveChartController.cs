/*
 * Web API endpoint, behind the portal session filter, that saves an edited chart by replacing it
 * rather than changing it in place. Post deletes any existing chart for the portlet, and the
 * mapping's cascade removes its series and axes with it. It then adds a new chart with one axis
 * built from YAxis and one series per entry, and stores all of it with a single Commit.
 */
using System;
using System.Linq;
using System.Web.Http;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Repositories;
using ElbeRix.Portal.PortletPlugin.Chart.Models;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.Chart.Controllers
{
    [PortalSessionActionFilter]
    public class SaveChartController : ApiController
    {
        private readonly ChartUnitOfWork _chartUnitOfWork;

        public SaveChartController(ChartUnitOfWork chartUnitOfWork)
        {
            if (chartUnitOfWork == null)
                throw new ArgumentNullException("chartUnitOfWork");

            _chartUnitOfWork = chartUnitOfWork;
        }

        /// <summary>
        /// Data, its YAxis and its Series must be non-null. A missing one throws
        /// NullReferenceException before Commit is reached.
        /// </summary>
        public void Post(SaveChartRequestModel saveChartRequestModel)
        {
            var chart = _chartUnitOfWork.ChartsRepository.Get().SingleOrDefault(x => x.PortletId == saveChartRequestModel.PortletId);
            if (chart != null)
            {
                _chartUnitOfWork.ChartsRepository.Delete(chart);
            }

            var newChart = new DAL.Entities.Chart
                {
                    PortletId = saveChartRequestModel.PortletId,
                    LeftSideX = saveChartRequestModel.Data.LeftSideX,
                    Title = saveChartRequestModel.Data.Title,
                    XAxisDataColumn = saveChartRequestModel.Data.XAxis
                };

            // Children link to newChart through their Chart property, which supplies ChartId
            // because the collection side is inverse.
            _chartUnitOfWork.ChartsRepository.Add(newChart);

            _chartUnitOfWork.AxisRepository.Add(new Axis
                {
                    Chart = newChart,
                    EndOnTick = saveChartRequestModel.Data.YAxis.EndOnTick,
                    TickInterval = saveChartRequestModel.Data.YAxis.TickInterval
                });

            foreach (var serie in saveChartRequestModel.Data.Series)
            {
                // Each series keeps the Code the client sent, so the Code that
                // GetChartForEditController read comes back unchanged.
                _chartUnitOfWork.SeriesRepository.Add(new Serie
                    {
                        Chart = newChart,
                        Colour = serie.Colour,
                        DataSetColumn = serie.DataColumn,
                        Name = serie.Name,
                        Type = serie.Type,
                        Code = serie.Code
                    });
            }

            _chartUnitOfWork.Commit();
        }
    }
}
