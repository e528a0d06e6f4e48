/*
 * Table execution request plus the UI culture string used for export.
 */
namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Plugins.Table
{
    public class TableExportCommand : TableExecutionCommand
    {
        public string CurrentUiCulture { get; set; }
    }
}
