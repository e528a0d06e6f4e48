/*
 * Lists the document viewer actions; each takes the request's values as a string dictionary and
 * returns an untyped result, except Download, which returns a string.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer
{
    /// <summary>
    /// The document viewer's actions in one place, as the viewer's controller calls them.
    /// </summary>
    public interface IPdfRendererActionService
    {
        object Load(Dictionary<string, string> document);
        /// <summary>
        /// Takes, beside the document values, the session context and a binary data source
        /// execution.
        /// </summary>
        object GetThanLoad(Dictionary<string, string> document, ISessionContext sessionContext, BinaryDataSourceExecutionDto binaryDataSourceExecutionDto);
        object RenderPdfPages(Dictionary<string, string> dto);
        object PrintImage(Dictionary<string, string> dto);
        object RenderThumbnailImages(Dictionary<string, string> dto);
        object GetBookmarks(Dictionary<string, string> dto);
        object Unload(Dictionary<string, string> jsonObject);
        string Download(Dictionary<string, string> document);
        object RenderAnnotationComments(Dictionary<string, string> request);
    }
}
