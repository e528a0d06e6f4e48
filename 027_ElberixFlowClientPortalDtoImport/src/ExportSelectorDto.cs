/*
 * Carries two independent boolean flags named Portal and DocMan.
 */
namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    public class ExportSelectorDto
    {
        public bool Portal { get; set; }
        public bool DocMan { get; set; }
    }
}
