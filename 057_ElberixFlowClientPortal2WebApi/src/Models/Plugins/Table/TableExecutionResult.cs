/*
 * Table result with a count kept separately from the rows list, which starts empty. The property
 * names stay lowercase as they stand.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Plugins.Table
{
    public class TableExecutionResult
    {
        public int count { get; set; }

        public List<RowDto> result { get; set; }

        public TableExecutionResult()
        {
            result = new List<RowDto>();
        }
    }
}
