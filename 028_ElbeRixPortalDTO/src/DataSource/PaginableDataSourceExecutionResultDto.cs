/*
 * Adds a Total and groups to a result; the base constructor runs first and fills Headers and Rows,
 * then Groups is set, so all three lists are non-null.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.DataSource
{
    public class PaginableDataSourceExecutionResultDto : DataSourceExecutionResultDto
    {
        public int Total { get; set; }
        public List<GroupDto> Groups { get; set; }
        public PaginableDataSourceExecutionResultDto() 
        {
            Groups = new List<GroupDto>();
        }
    }
}
