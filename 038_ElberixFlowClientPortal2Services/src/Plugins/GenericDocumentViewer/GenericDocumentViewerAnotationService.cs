/*
 * Serves annotation comments for the PDF viewer as a JSON string produced with Newtonsoft.
 */
using System.Text.Json;
using Microsoft.Extensions.Caching.Memory;
using Syncfusion.EJ2.PdfViewer;
using Newtonsoft.Json;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer;

public class GenericDocumentViewerAnotationService : IGenericDocumentViewerAnotationService
{
  
  
    private readonly IMemoryCache cache;

    public GenericDocumentViewerAnotationService(IMemoryCache cache)
    {
      this.cache = cache;
    }

    public object RenderAnnotationComments(Dictionary<string, string> request)
    {
        // A fresh renderer is built per call, so any loaded document state lives in the shared
        // cache and not in the renderer.
        PdfRenderer pdfRenders = new(cache);
        return JsonConvert.SerializeObject(pdfRenders.GetAnnotationComments(request));
    }
}
