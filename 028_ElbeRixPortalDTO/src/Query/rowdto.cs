/*
 * A result row as a string-keyed dictionary of object values.
 */
namespace ElbeRix.Portal.DTO.Query
{
    using System.Collections.Generic;

    public class RowDto : Dictionary<string, object>
    {
    }
}
