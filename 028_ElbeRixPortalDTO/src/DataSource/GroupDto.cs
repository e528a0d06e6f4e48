/*
 * One group's code and value with its rows; Rows starts empty so rows can be appended straight
 * away.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.DataSource
{
    public class GroupDto
    {
        public string GroupCode { get; set; }
        public string GroupValue { get; set; }
        public List<RowDto> Rows { get; set; }
        
        public GroupDto() 
        {
            Rows = new List<RowDto>();
        }
    }
}
