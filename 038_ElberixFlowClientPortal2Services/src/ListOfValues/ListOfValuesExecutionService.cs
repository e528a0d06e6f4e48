/*
 * Looks up a list-of-values definition by id, runs its data source through the execution service,
 * and turns each result row into a key/value pair. The definition's Key and Value properties name
 * the two columns to read from each row. If the definition is not found, or the execution returns
 * no rows, the result has only its Id set and no rows are added. The row filter and global
 * variables are not used here; they are passed to the factory that builds the execution.
 */
using Elberix.Flow.Client.Portal2.Dto;
using System;
using System.Linq;
using System.Threading.Tasks;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services.Execution;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;

namespace Elberix.Flow.Client.Portal2.Services.ListOfValues
{
    public class ListOfValuesExecutionService : IListOfValuesExecutionService
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly IExecutionService executionService;
        private readonly IListOfValueDataSourceExecutionFactory listOfValueDataSourceExecutionFactory;

        public ListOfValuesExecutionService(IPortalUnitOfWork portalUnitOfWork,
            IListOfValueDataSourceExecutionFactory listOfValueDataSourceExecutionFactory,
            IExecutionService executionService)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.executionService = executionService ?? throw new ArgumentNullException(nameof(executionService));
            this.listOfValueDataSourceExecutionFactory = listOfValueDataSourceExecutionFactory ??
                                     throw new ArgumentNullException(nameof(listOfValueDataSourceExecutionFactory));
        }

        public async Task<LovExecutionResultDto> Execute(ISessionContext sessionContext, Guid id, Dictionary<string, object> rowFilter, Dictionary<string, string> globalVariables)
        {
            var toReturn = new LovExecutionResultDto
            {
                Id = id
            };
            // SingleOrDefault returns null when no definition has this id, and throws if more than
            // one does.
            var listOfValue = portalUnitOfWork.LovRepository.Get().SingleOrDefault(x => x.Id == id);
           
            if(listOfValue == null)
            {
                return toReturn;
            }

            // The factory is given the id rather than the loaded entity. The entity is used below
            // only for its two column names.
            var listOfValueExecution = listOfValueDataSourceExecutionFactory.Create(id, rowFilter, globalVariables);

            var result = await executionService.ExecuteAsync(sessionContext, listOfValueExecution);
            if (result.Rows.Count <= 0)
            {
                return toReturn;
            }

            // Duplicate keys are not merged, so two rows with the same key give two entries, in
            // row order.
            foreach (var row in result.Rows)
            {
                // A row whose key or value cell is null is skipped instead of throwing on
                // ToString.
                if (row[listOfValue.Key] != null && row[listOfValue.Value] != null)
                {
                    var key = row[listOfValue.Key].ToString();
                    var value = row[listOfValue.Value].ToString();

                    // A DBNull cell passes the null check above, but its ToString is an empty
                    // string, so it is filtered out here. For example, a key of "7" with a DBNull
                    // value adds nothing.
                    if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                    {
                        toReturn.Results.Add(new LovExecutionRowDto
                        {
                            Key = key,
                            Value = value
                        });
                    }
                   
                }
            }

            return toReturn;
        }
    }
}
