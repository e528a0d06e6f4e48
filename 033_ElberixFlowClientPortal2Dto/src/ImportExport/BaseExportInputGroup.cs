/*
 * Groups several export input trees under a string naming the export type.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class BaseExportInputGroup
{
    public IList<BaseExportInput> exportResult { get; set; }
    public string exportType { get; set; }
}
