/*
 * Tree of ids selected for export; each node's Children list starts empty.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class BaseExportInput
{
    public int Id { get; set; }
    public List<BaseExportInput> Children { get; set; }
    public BaseExportInput()
    {
        Children = new List<BaseExportInput>();
    }
}
