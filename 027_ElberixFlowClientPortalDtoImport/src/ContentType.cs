/*
 * Names of export levels and the string tags marking each ContentExportDto entry's kind.
 */
namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    public enum ExportElement
    {
        Portal,
        Tabs,
        PortletContainers,
        Portlets,
        Sections
    }

    /// <summary>
    /// GetWorkflows compares the Workflow and Lov tags with ContentExportDto.ContentType using
    /// exact, case-sensitive equality.
    /// </summary>
    public static class ContentType
    {
        public const string Lov = "Lov";

        public const string Connector = "Connector";

        public const string Plugin = "Plugin";

        public const string Translations = "Translations";

        public const string GlobalVariable = "GlobalVariable";

        public const string Command = "Command";

        public const string Workflow = "Workflow";
    }
}
