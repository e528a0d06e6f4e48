/*
 * Answers the record view POST. It runs the request's paginated query, then fills the Values of
 * the caller's columns from the first result row, matched by column name. It returns those same
 * Group instances together with the query's Total.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.PortletPlugin.RecordView.Models;
using ElbeRix.Portal.PortletPlugin.RecordView.Requests;
using ElbeRix.Portal.Services.Execution;
using System;
using System.Linq;
using System.Web;

namespace ElbeRix.Portal.PortletPlugin.RecordView.Services
{
    public class RecordViewStackService : BaseService
    {
        private readonly IPaginableExecutionService paginableQueryExecutionService;

        public RecordViewStackService(IPaginableExecutionService paginableExecutionService, ICacheDataProvider cacheDataProvider)
            : base(cacheDataProvider)
        {
            this.paginableQueryExecutionService = paginableExecutionService ?? throw new ArgumentNullException(nameof(paginableQueryExecutionService));
        }

        public Models.Result Post(RecordViewRequest recordViewRequest)
        {
            // The current web session is attached before execution, because the execution service
            // receives only the request object.
            recordViewRequest.Session = this.WebSession;

            // PageNumber is treated as one-based: page 1 gives StartIndex 0, and page 3 gives 2.
            recordViewRequest.StartIndex = recordViewRequest.PageNumber - 1;
            var response = this.paginableQueryExecutionService.Execute(recordViewRequest);

            Models.Result result = new Models.Result { Groups = recordViewRequest.Groups, Total = response.Total };

            // With no rows, Groups are returned as sent with their Values untouched, while Total
            // still comes from the response.
            if (response.Rows.Count > 0)
            {
                DataSourceExecutionResultDto queryResult = response;

                // Only the first row is read; any further rows on the page are ignored.
                var firstRow = queryResult.Rows[0];

                // Flattens the columns of all groups. If the request carried no Groups list,
                // SelectMany throws ArgumentNullException.
                foreach (var column in result.Groups.SelectMany(group => group.Columns))
                {
                    var value = firstRow[column.Name];

                    // A null value leaves whatever Value the caller posted for that column.
                    if (value != null)
                    {
                        column.Value = value;
                    }
                }
            }

            return result;
        }
    }
}
