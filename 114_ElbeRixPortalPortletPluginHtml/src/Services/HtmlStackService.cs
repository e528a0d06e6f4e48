/*
 * Serves the Html plugin's data endpoint. Post attaches the web session to the request, turns its
 * one-based page number into a start index, and runs the data source through the paginable
 * execution service. It then copies the returned rows and total into a Result made of name/value
 * pairs.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.PortletPlugin.Html.Models;
using ElbeRix.Portal.PortletPlugin.Html.Request;
using ElbeRix.Portal.Services.Execution;
using System;
using System.Linq;

namespace ElbeRix.Portal.PortletPlugin.Html.Services
{
    public class HtmlStackService : BaseService
    {
        private readonly IPaginableExecutionService executionService;

        public HtmlStackService(
            IPaginableExecutionService executionService,
            ICacheDataProvider cacheDataProvider)
            : base(cacheDataProvider)
        {
            this.executionService = executionService ?? throw new ArgumentNullException(nameof(executionService));
        }

        public Result Post(HtmlRequest request)
        {
            // Session is always set from the service's WebSession, replacing any value that came
            // with the request.
            request.Session = WebSession;

            // Pages count from 1: PageNumber 3 with PageSize 20 gives StartIndex 40, while page 1,
            // 0 or a negative number gives 0.
            if (request.PageNumber > 1)
            {
                request.StartIndex = (request.PageNumber - 1) * request.PageSize;
            }
            else
            {
                request.StartIndex = 0;
            }

            var result = executionService.Execute(request);

            // Total is copied from the execution result rather than counted from the rows on this
            // page.
            var rows = new Result { Total = result.Total };


            foreach (var row in result.Rows)
            {
                // Each row becomes a name/value list in the row's key order; a null cell value
                // becomes an empty string.
                var details = row.Keys.Select(key => new RowDetailViewModel { Name = key, Value = Convert.ToString(row[key]) }).ToList();
                rows.Rows.Add(new RowViewModel(details));
            }
            return rows;
        }
    }
}
