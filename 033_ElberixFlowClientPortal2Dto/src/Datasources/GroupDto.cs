/*
 * One group of result rows sharing a value under a group code; Rows starts empty.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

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
