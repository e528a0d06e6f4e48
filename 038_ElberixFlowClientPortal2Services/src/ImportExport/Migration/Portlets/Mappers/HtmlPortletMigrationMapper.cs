/*
 * Converts an old-portal HTML portlet into the new HTML portlet configuration by splitting its
 * markup into a script-and-style part and a head part. MapPortletData joins the old header
 * property with the body content and turns the placeholder tags back into script tags. It then
 * calls the split method, which returns the extracted blocks and leaves the remaining markup in
 * the finalContent field. GetHeaderValue reads that field afterwards, so the two calls share state
 * through the instance and must run in that order.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.HtmlPortlet;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers
{
    public class HtmlPortletMigrationMapper : PortletMigrationMapperBase<HtmlPortletConfiguration>
    {
        /// <summary>
        /// Holds the head value of the current call; it is cleared at the start of each split and is
        /// only overwritten when a script or style block is found.
        /// </summary>
        private string finalContent = "";
        public HtmlPortletMigrationMapper(IListOfValueMigrationMapper listOfValueMigrationMapper, IMigrationLogger migrationLogger, IJsonOperations jsonOperations, INcJsonConverter converter) : base(listOfValueMigrationMapper, migrationLogger, jsonOperations, converter)
        {
        }

        protected override void MapPortletData(
            IList<ContentExportDto> contents,
            Elberix.Flow.Client.Portal2.Dto.ImportExport.PortletExportDto mappedPortlet,
            HtmlPortletConfiguration configuration,
            Elberix.Flow.Client.Portal.Dto.ImportExport.ExportDto<Elberix.Flow.Client.Portal.Dto.ImportExport.PortletExportDto> dataToMap)
        {
            mappedPortlet.PortletType = "HtmlPortlet";
           
           configuration.BodyValue = "";

            configuration.PageSize = GetIntValue(dataToMap.Data.Properties, "pageSize", 10);
           // The old header and body are joined with a newline; e.g. header "<style>a{}</style>"
           // and body "<p>x</p>" give "<style>a{}</style>\n<p>x</p>".
           var HTMLData = ConvertSanitzerAvoiderBackToScript(GetStringValue(dataToMap.Data.Properties, "htmlHeader", "")+"\n"+dataToMap.Data.Content);
            // Must run before GetHeaderValue, which returns the finalContent that this call leaves
            // behind.
            configuration.ScriptValue = TrimingStylesAndScriptPrepareFinalContent(HTMLData);
            configuration.HeadValue = GetHeaderValue(HTMLData);
            // script and style needs to be migrated manually

            LogWarning("Scripts and styles need to be migrated manually");

        }

        private string ConvertSanitzerAvoiderBackToScript(string toRemove)
        {
            // Replaces every placeholder pair, not just the first, so all such blocks are script
            // blocks before splitting.
            return toRemove.Replace("<sanitzeravoider>", "<script>").Replace("</sanitzeravoider>", "</script>");
        }
        private string GetHeaderValue(string content)
        {
            // An empty finalContent means nothing was stripped, so the whole combined markup
            // becomes the head value.
            if (finalContent=="")
            {
                return content;
            }
            else
            {
                return finalContent;
            }
        }
        private string TrimingStylesAndScriptPrepareFinalContent(string content)
        {
            string result = "";
            finalContent = "";
            // Only the first "<script>" and the first "</script>" are used, so a later block with
            // different code stays in the head part and is not copied into the result.
            if (content.Contains("<script>") && content.Contains("</script>"))
            {
                var scriptfirstoccurance = content.IndexOf("<script>") + "<script>".Length;
                var scriptlastoccurance = content.IndexOf("</script>");
                result = "<script>" + content.Substring(scriptfirstoccurance, scriptlastoccurance - scriptfirstoccurance) + "</script>";
                var scriptContent = content.Substring(scriptfirstoccurance, scriptlastoccurance - scriptfirstoccurance);
                // Replace removes every occurrence of the inner text and then the emptied tag
                // pair; e.g. "\n<script>a()</script><p>x</p>" leaves "\n<p>x</p>" and the method
                // returns "<script>a()</script>".
                finalContent = (scriptContent == "" ? content : content.Replace(scriptContent, "")).Replace("<script></script>", "");
            }
            if (content.Contains("<style>") && content.Contains("</style>"))
            {
                var stylefirstoccurance = content.IndexOf("<style>") + "<style>".Length;
                var stylelastoccurance = content.IndexOf("</style>");
                var stylecontent = "<style>" + content.Substring(stylefirstoccurance, stylelastoccurance - stylefirstoccurance) + "</style>";
                // The style block is appended after a newline even when no script was found, so a
                // style-only input returns a result that starts with "\n".
                result += "\n" + stylecontent;
                var styleContent = content.Substring(stylefirstoccurance, stylelastoccurance - stylefirstoccurance);
                // Continues from the content left after the script removal above, if any.
                var baseContent = finalContent == "" ? content : finalContent;
                finalContent = (styleContent == "" ? baseContent : baseContent.Replace(styleContent, "")).Replace("<style></style>", "");
            }
            return result;
        }
    }
}
