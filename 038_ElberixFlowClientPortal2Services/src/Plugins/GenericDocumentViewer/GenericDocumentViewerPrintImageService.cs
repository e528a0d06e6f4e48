/*
 * Returns a page image for printing from the document held in the shared cache, passing the
 * renderer's result back as it is instead of serializing it to JSON.
 */
using System.Text.Json;
using Microsoft.Extensions.Caching.Memory;
using Syncfusion.EJ2.PdfViewer;
using Newtonsoft.Json;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer;

public class GenericDocumentViewerPrintImageService : IGenericDocumentViewerPrintImageService
{
  
 
  public IMemoryCache cache;
    
  public GenericDocumentViewerPrintImageService(IMemoryCache cache)
    {
      this.cache = cache;
    }

    public object PrintImage(Dictionary<string, string> dto)
    {
        PdfRenderer pdfRenders = new(cache);
        return pdfRenders.GetPrintImage(dto);
    }
}
