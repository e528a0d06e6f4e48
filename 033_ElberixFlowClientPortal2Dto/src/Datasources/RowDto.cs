/*
 * One result row, a dictionary mapping string keys to cell values.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

public class RowDto : Dictionary<string, object>
{
}
