/*
 * One row as a dictionary whose keys use the default case-sensitive string comparer.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.DataSource
{
    public class RowDto: Dictionary<string, object> 
    {
    }
}
