/*
 * Returns one record of a stored query's result together with the query's total row count. Post
 * turns the posted model into a paging request that asks for a single row at the requested
 * position. It runs that request through the injected service and executor, then copies the row's
 * values into the columns of the caller's own groups. The base controller's Session goes both into
 * the request and to Execute.
 */
using System;
using System.Linq;
using System.Web.Http;
using ElbeRix.Portal.DTO.Query;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.PortletPlugin.RecordView.Models;
using ElbeRix.Portal.Services.Query;
using ElbeRix.Portal.Services.Query.QueryExecutors;
using Column = ElbeRix.Portal.PortletPlugin.RecordView.Models.Column;

namespace ElbeRix.Portal.PortletPlugin.RecordView.Controllers
{
    [PortalSessionActionFilter]
    public class RecordViewController : BaseApiController
    {
        #region Fields

        private readonly IPaginableQueryExecutionService _paginableQueryExecutionService;
        private readonly PaginableQueryExecutor _paginableQueryExecutor;

        #endregion

        #region Constructor

        /// <summary>
        /// Both dependencies are required, and a null one throws ArgumentNullException with the
        /// parameter's name.
        /// </summary>
        public RecordViewController(IPaginableQueryExecutionService paginableQueryExecutionService,
                                    PaginableQueryExecutor paginableQueryPaginableQueryExecutor)
        {
            if (paginableQueryExecutionService == null)
            {
                throw new ArgumentNullException("paginableQueryExecutionService");
            }

            if (paginableQueryPaginableQueryExecutor == null)
            {
                throw new ArgumentNullException("paginableQueryPaginableQueryExecutor");
            }

            _paginableQueryExecutionService = paginableQueryExecutionService;
            _paginableQueryExecutor = paginableQueryPaginableQueryExecutor;
        }

        #endregion

        #region Public Members

        public Result Post(RecordViewModel model)
        {
            var queryExecutionDto = new PaginableQueryExecutionDto
                {
                    Session = Session,
                    QueryId = model.QueryId,
                    StartIndex = model.StartIndex - 1,
                    Search = model.Search.Select(MapSearchPredicateDto).ToList(),
                    PageSize = 1,
                    RowFilter = model.RowFilter,
                    GlobalVariables = model.GlobalVariables
                };

            var queryResult = _paginableQueryExecutionService.Execute(_paginableQueryExecutor, queryExecutionDto, Session);

            var result = new Result
                {
                    Groups = model.Groups,
                    Total = queryResult.Total
                };

            // When the offset is past the last row, no row comes back, so the groups return with
            // the values they were posted with, while Total still lets the client limit its
            // navigation.
            if (queryResult.Rows.Count > 0)
            {
                var row = queryResult.Rows[0];
                foreach (var column in result.Groups.SelectMany(group => group.Columns))
                {
                    var value = row[column.Name];
                    // A null cell leaves the column's posted value in place instead of clearing
                    // it.
                    if (value != null)
                    {
                        column.Value = value;
                    }
                }
            }

            return result;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Calls itself on each child predicate, so the whole nested tree is copied level by level.
        /// It relies on Predicates being non-null at every level, which the model's constructor
        /// sets up.
        /// </summary>
        private SearchPredicateDto MapSearchPredicateDto(SearchPredicateModel searchPredicateModel)
        {
            return new SearchPredicateDto
                {
                    Editor = searchPredicateModel.Editor,
                    Key = searchPredicateModel.Key,
                    Logic = searchPredicateModel.Logic,
                    Operator = searchPredicateModel.Operator,
                    Value = searchPredicateModel.Value,
                    Predicates = searchPredicateModel.Predicates.Select(MapSearchPredicateDto).ToList()
                };
        }

        #endregion
    }
}
