/*
 * Copies each result row's keys and values into a new RowViewModel.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.Execution
{
    public class ExecutionResultBuilder : IExecutionResultBuilder
    {
        public IEnumerable<RowViewModel> Build(IEnumerable<RowDto> rows)
        {
            // Deferred iterator: nothing runs until the caller enumerates, and rows are converted
            // one at a time.
            foreach (var row in rows)
            {
                var rowViewModel = new RowViewModel();
                foreach (var key in row.Keys)
                {
                    rowViewModel.Add(key, row[key]);
                }
                yield return rowViewModel;
            }
        }
    }
}
