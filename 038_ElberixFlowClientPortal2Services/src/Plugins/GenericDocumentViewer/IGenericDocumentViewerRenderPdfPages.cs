/*
 * Declares rendering PDF pages from a string dictionary, returning an untyped object.
 */
using System.Collections.Generic;

namespace  Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer
{
    public interface IGenericDocumentViewerRenderPdfPages
    {
        object RenderPdfPages(Dictionary<string, string> dto);
    }
}
