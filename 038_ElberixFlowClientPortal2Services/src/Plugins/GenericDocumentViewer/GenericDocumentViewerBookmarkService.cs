/*
 * Serves a document's bookmarks for the PDF viewer as a Newtonsoft JSON string.
 */
using Microsoft.Extensions.Caching.Memory;
using System.Text.Json;
using Syncfusion.EJ2.PdfViewer;
using Newtonsoft.Json;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer;

public class GenericDocumentViewerBookmarkService : IGenericDocumentViewerBookmarkService
{
  
  
    private readonly IMemoryCache cache;

    public GenericDocumentViewerBookmarkService(IMemoryCache cache)
    {
      this.cache = cache;
    }

    public object GetBookmarks(Dictionary<string, string> dto)
    {
        // The renderer is rebuilt on every call over the shared cache, which holds what earlier
        // loads stored.
        PdfRenderer pdfRenders = new(cache);
        return JsonConvert.SerializeObject(pdfRenders.GetBookmarks(dto));
    }
}
