/*
 * Tagged content entry; ContentData holds JSON when ContentType is Workflow or Lov.
 */
namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    public class ContentExportDto
    {
        public string ContentType { get; set; }
        public string ContentData { get; set; }
    }
}
