/*
 * Produces page thumbnail images for the viewer as a Newtonsoft JSON string from the document held
 * in the shared cache.
 */
using Microsoft.Extensions.Caching.Memory;
using Elberix.Flow.Client.Portal2.Misc;
using Syncfusion.EJ2.PdfViewer;
using System.Text.Json;
using Newtonsoft.Json;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer;

public class GenericDocumentViewerThumbnailService : IGenericDocumentViewerThumbnailService
{
  public IMemoryCache cache;

  private ILog logger;
  public GenericDocumentViewerThumbnailService(
        IMemoryCache cache,
        ILog logger)
    {
      this.cache = cache;
      this.logger = logger;
    }

    public object RenderThumbnailImages(Dictionary<string, string> dto)
    {
      try
      {
        PdfRenderer pdfRenders = new PdfRenderer(this.cache);
        return JsonConvert.SerializeObject(pdfRenders.GetThumbnailImages(dto));
      }
      catch (Exception ex)
      {
      // Failures are logged by message only and turned into a null return, so the exception and
      // its stack trace are not kept.
      this.logger.Error(ex?.Message);
        return null;
      }
    }
}
