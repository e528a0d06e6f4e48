/*
 * Wraps one exported item with its tagged content entries; Contents starts empty, not null.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    public class ExportDto<T>
    {
        public T Data { get; set; }

        public IList<ContentExportDto> Contents { get; set; }

        public ExportDto()
        {
            Contents = new List<ContentExportDto>();
        }
    }
}
