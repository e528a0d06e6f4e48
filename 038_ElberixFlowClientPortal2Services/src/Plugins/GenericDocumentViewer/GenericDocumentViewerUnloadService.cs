/*
 * Removes a viewer document from the shared cache and returns a fixed confirmation text.
 */
using Microsoft.Extensions.Caching.Memory;
using Syncfusion.EJ2.PdfViewer;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer;

public class GenericDocumentViewerUnloadService : IGenericDocumentViewerUnloadService
{
  public IMemoryCache cache;
    
  public GenericDocumentViewerUnloadService(IMemoryCache cache)
    {
      this.cache = cache;
    }

    /// <summary>
    /// This is an explicit interface implementation, so callers can reach it only through the
    /// interface type.
    /// </summary>
    object IGenericDocumentViewerUnloadService.Unload(
    Dictionary<string, string> jsonObject)
    {
    PdfRenderer pdfRenderer = new(cache);
      pdfRenderer.ClearCache(jsonObject);
      return "Document cache is cleared";
    }
}
