/*
 * Carries a result as column headers plus rows; both lists start empty, so an empty result still
 * has non-null lists.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.DataSource
{
    public class DataSourceExecutionResultDto
    {
        public List<HeaderDto> Headers { get; set; }
        public List<RowDto> Rows { get; set; }

        public DataSourceExecutionResultDto() 
        {
            Headers = new List<HeaderDto>();
            Rows = new List<RowDto>();
        }
    }
}
