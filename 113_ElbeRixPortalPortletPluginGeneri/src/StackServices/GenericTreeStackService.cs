/*
 * Handles tree POST requests. It maps the request to a paginable data source query, attaches the
 * web session, adds one search filter chosen from the request, and runs the query. It then hands
 * the rows to the node service. The node service is an iterator, so rows are only turned into
 * nodes as the caller enumerates the result.
 */
namespace ElbeRix.Portal.PortletPlugin.GenericTree.StackServices
{
    using System;
    using System.Collections.Generic;
    using AutoMapper;
    using Portal.Services.Execution;
    using Requests;
    using Flow.Client.Web.DataAccessLayer.Api;
    using Flow.Client.Web.DataAccessLayer.Interfaces;
    using Portal.DTO.DataSource;
    using Services;

    public class GenericTreeStackService : BaseService
    {
        private readonly IGenericTreeService genericTreeService;
        private readonly IPaginableExecutionService executionService;

        public GenericTreeStackService(IPaginableExecutionService executionService, IGenericTreeService genericTreeService, ICacheDataProvider cacheDataProvider)
            : base(cacheDataProvider)
        {
            this.genericTreeService = genericTreeService ?? throw new ArgumentNullException(nameof(genericTreeService));
            this.executionService = executionService ?? throw new ArgumentNullException(nameof(executionService));
        }

        public IEnumerable<Model.NodeViewModel> Post(GenericTreeRequest genericTreeRequest)
        {
            var dataSourceExecutionDto = Mapper.Map<PaginableDataSourceExecutionDto>(genericTreeRequest);
            dataSourceExecutionDto.Session = WebSession;
            // The filter has to be added before Execute, or the query runs unfiltered.
            BuildSearchParameters(genericTreeRequest, dataSourceExecutionDto);
            var result = executionService.Execute(dataSourceExecutionDto);

            return genericTreeService.GetNodes(genericTreeRequest, result);
        }

        private static void BuildSearchParameters(GenericTreeRequest genericTreeRequest, PaginableDataSourceExecutionDto paginableDataSourceExecutionDto)
        {
            // Each call loads at most 10000 rows as a single page, and no total is requested.
            paginableDataSourceExecutionDto.PageSize = 10000;
            paginableDataSourceExecutionDto.SkipTotal = true;
            // A non-empty Id means a node is being expanded, so its children are selected. For
            // example, Id "5" with ParentNode "ParentId" adds the filter ParentId = 5.
            if (!string.IsNullOrEmpty(genericTreeRequest.Id))
            {
                paginableDataSourceExecutionDto.Search.Add(new SearchPredicateDto
                {
                    Key = genericTreeRequest.ParentNode,
                    Value = genericTreeRequest.Id,
                    Operator = SearchOperator.Equal
                });
            }
            else if(genericTreeRequest.DisplayType == Model.DisplayType.Node)
            {
                // In Node mode the root is matched on the node column itself. An empty
                // StartNodeValue selects the rows whose node column is null instead.
                var searchKey = new SearchPredicateDto
                {
                    Key = genericTreeRequest.Node
                };
                if (string.IsNullOrEmpty(genericTreeRequest.StartNodeValue))
                    searchKey.Operator = SearchOperator.IsNull;
                else
                {
                    searchKey.Operator = SearchOperator.Equal;
                    searchKey.Value = genericTreeRequest.StartNodeValue;
                }

                paginableDataSourceExecutionDto.Search.Add(searchKey);
            }
            else
            {
                // Any other DisplayType, including null or ParentNode, matches roots on the parent
                // column. Rows qualify when their parent equals StartNodeValue, or when their
                // parent is null if no start value is given.
                var startNode = new SearchPredicateDto
                {
                    Key = genericTreeRequest.ParentNode,
                    Value = genericTreeRequest.StartNodeValue,
                    Operator = SearchOperator.Equal
                };

                // An empty start value replaces the Equal test set above with an IsNull test.
                if (string.IsNullOrEmpty(genericTreeRequest.StartNodeValue))
                    startNode.Operator = SearchOperator.IsNull;
                else
                {
                    startNode.Operator = SearchOperator.Equal;
                    startNode.Value = genericTreeRequest.StartNodeValue;
                }

                paginableDataSourceExecutionDto.Search.Add(startNode);
            }
        }
    }
}
