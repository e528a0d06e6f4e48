/*
 * Declares a migration log keyed by portlet internal name. Portlets are registered singly, by tab,
 * container, title and type, or in bulk from the tab exports. Issues are logged for one or many
 * names and flagged as errors or not, and the results and a per-portlet error check are read back.
 */
using Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;

public interface IMigrationLogger
{
    void Log(string portletInternalName, string issue, bool isError);
    void Log(List<string> internalNames, string issue, bool isError);
    List<PortletMigrationLogResult> GetLogs();
    bool IsAnyErrorInPortlet(string uniqueIdentifier);
    void RegisterPortlets(IList<ExportDto<TabExportDto>> exportExport);

    void RegisterPortlet(
        string tabTitle,
        string containerTitle,
        string portletTitle,
        string portletType,
        string portletInternalName);

    void LogGeneralWarnings();
}
