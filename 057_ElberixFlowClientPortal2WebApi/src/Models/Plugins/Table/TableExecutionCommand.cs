/*
 * Table plugin request that adds Skip and Take counts plus Syncfusion where clauses and filtered
 * columns to the paginable data source input. The constructor creates both lists, so they start
 * empty rather than null.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Plugins.Table
{
    public class TableExecutionCommand : PaginableDataSourceExecutionDto
    {
        public int Skip { get; set; }

        public int Take { get; set; }

        public List<SyncfusionWhere> Where { get; set; }

        public List<SyncfusionFilterColumn> FilteredColumns { get; set; }

        public TableExecutionCommand()
        {
            Where = new List<SyncfusionWhere>();
            FilteredColumns = new List<SyncfusionFilterColumn>();
        }
    }
}
