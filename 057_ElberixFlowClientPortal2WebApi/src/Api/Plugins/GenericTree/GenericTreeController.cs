/*
 * Returns the nodes of a generic tree from a single data-source query. Before the query runs, the
 * command is changed to fetch one large page without a total count. An extra search predicate is
 * added to choose which level of the tree is loaded, based on the requested id, a start value or
 * neither. The tree service then turns the rows into nodes and removes child nodes that are
 * already present under their parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Dto.GenericTree;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Services.Execution;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using IExecutionService = Elberix.Flow.Client.Portal2.Services.Execution.IExecutionService;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Web.Api.Models.Plugins.GenericTree;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Plugins.GenericTree
{
    [Route("api/plugins/genericTree")]
    public class GenericTreeController : BaseController
    {
        private readonly IGenericTreeService genericTreeService;
        private readonly IExecutionService executionService;
        /// <summary>
        /// Builds the execution from the tree command itself, instead of assembling it field by
        /// field through DataSourceExecution.CreateInstance.
        /// </summary>
        private readonly IStandardDataSourceExecutionFactory singleDataSourceExecutionFactory;
        private readonly IPredicateMappingService predicateMappingService;

        public GenericTreeController(
            IHeaders headers,
            IExecutionService executionService,
            IGenericTreeService genericTreeService,
            IHeadersReader headersReader,
            IStandardDataSourceExecutionFactory singleDataSourceExecutionFactory,
            IPredicateMappingService predicateMappingService
        ) : base(headers, headersReader)
        {
            this.genericTreeService = genericTreeService ?? throw new ArgumentNullException(nameof(genericTreeService));
            this.singleDataSourceExecutionFactory = singleDataSourceExecutionFactory ?? throw new ArgumentNullException(nameof(singleDataSourceExecutionFactory));
            this.executionService = executionService ?? throw new ArgumentNullException(nameof(executionService));
            this.predicateMappingService = predicateMappingService ?? throw new ArgumentNullException(nameof(predicateMappingService));
        }

        [HttpPost]
        public async Task<IEnumerable<NodeDto>> Post([FromBody] GenericTreeCommand genericTreeCommand)
        {
            // Must run before the factory call, because it changes the page size, the skip-total
            // flag and the search list that the execution is built from.
            AddNodeSearchParameters(genericTreeCommand);

            var dataSourceExecution = singleDataSourceExecutionFactory.Create(SessionContext, genericTreeCommand);
            // PageSize is already 10000 at this point. StartIndex and PageNumber still come from
            // the request.
            var paginableDataSourceExecution = dataSourceExecution.ToPaginableDataSourceExecution(genericTreeCommand.StartIndex, genericTreeCommand.PageSize,
                                                                                                  genericTreeCommand.PageNumber, true);
            var result = await executionService.ExecutePaginableAsync(SessionContext, paginableDataSourceExecution);

            // Node and ParentNode are the same column keys that the added search predicate filters
            // on.
            var nodes = genericTreeService.GetNodes(
                                                    genericTreeCommand.Node,
                                                    genericTreeCommand.Title,
                                                    genericTreeCommand.HasChildren,
                                                    genericTreeCommand.ParentNode,
                                                    result);

            return genericTreeService.ExcludeChildrenNodesWhenPresentInParent(nodes);
        }

        /// <summary>
        /// Mutates the command in place. The one predicate it may add decides which rows, and so
        /// which level of the tree, the query returns.
        /// </summary>
        private void AddNodeSearchParameters(GenericTreeCommand genericTreeCommand)
        {
            // All of the nodes are returned
            genericTreeCommand.PageSize = 10000;
            genericTreeCommand.SkipTotal = true;

            predicateMappingService.EnsureValidTypeAndFormat(genericTreeCommand.Search);

            var searchPredicate = new SearchPredicateDto();

            // With an id: when ShowRoot is set, the Node column must equal the id, which loads the
            // node itself; otherwise the ParentNode column must equal it, which loads its
            // children. Example: Id "7" with ShowRoot false adds ParentNode eq "7".
            if (!string.IsNullOrEmpty(genericTreeCommand.Id))
            {
                searchPredicate.Key = genericTreeCommand.ShowRoot ? genericTreeCommand.Node : genericTreeCommand.ParentNode;
                searchPredicate.Value = genericTreeCommand.Id;
                searchPredicate.Operator = SearchOperator.eq;
            }
            else
            {
                // Without an id, any existing search predicate or a non-null row filter leaves the
                // query as sent, and nothing is added.
                if ((genericTreeCommand.Search != null && genericTreeCommand.Search.Any()) || genericTreeCommand.RowFilter != null)
                {
                    return;
                }

                // A start value is matched on the same column choice as an id.
                if (!string.IsNullOrEmpty(genericTreeCommand.StartValue))
                {
                    searchPredicate.Key = genericTreeCommand.ShowRoot ? genericTreeCommand.Node : genericTreeCommand.ParentNode;
                    searchPredicate.Value = genericTreeCommand.StartValue;
                    searchPredicate.Operator = SearchOperator.eq;
                }
                else
                {
                    // With neither an id nor a start value, top-level rows are loaded through an
                    // isnull test. The column is swapped compared with the id case: ParentNode
                    // when ShowRoot is set, Node otherwise. The value comes from Id, which is
                    // empty on this branch.
                    searchPredicate.Key = genericTreeCommand.ShowRoot ? genericTreeCommand.ParentNode : genericTreeCommand.Node;
                    searchPredicate.Value = genericTreeCommand.Id;
                    searchPredicate.Operator = SearchOperator.isnull;
                }
            }

            (genericTreeCommand.Search ??= new List<SearchPredicateDto>()).Add(searchPredicate);
        }
    }
}
