/*
 * Renders the requested PDF pages for the viewer and returns them as a Newtonsoft JSON string,
 * building a renderer over the shared cache on each call.
 */
using Microsoft.Extensions.Caching.Memory;
using Elberix.Flow.Client.Portal2.Misc;
using Syncfusion.EJ2.PdfViewer;
using System.Security.Claims;
using System.Text.Json;
using Newtonsoft.Json;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer;

public class GenericDocumentViewerRenderPdfPages : IGenericDocumentViewerRenderPdfPages
{
    public IMemoryCache cache;

    
   private ILog logger; 
    
public GenericDocumentViewerRenderPdfPages(
        IMemoryCache cache,
        ILog logger)
    {
      this.cache = cache;
      this.logger = logger;
    }

    public object RenderPdfPages(Dictionary<string, string> documentAsDictionary)
    {
      try
      {
        PdfRenderer pdfRenders = new PdfRenderer(this.cache);
        return JsonConvert.SerializeObject(pdfRenders.GetPage(documentAsDictionary));
      }
      catch (Exception ex)
      {
        // Any rendering failure is reduced to a logged message and a null result, so callers must
        // handle null rather than an exception.
        this.logger.Error(ex?.Message);
        return null;
      }
    }
}
