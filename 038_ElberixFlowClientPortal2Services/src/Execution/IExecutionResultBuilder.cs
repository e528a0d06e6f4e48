/*
 * Contract for converting data-source result rows into row view models.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.Execution
{
    public interface IExecutionResultBuilder
    {
        IEnumerable<RowViewModel> Build(IEnumerable<RowDto> rows);
    }
}
