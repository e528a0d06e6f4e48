/*
 * Turns incoming document data into a viewer session and returns the renderer's Load result as a
 * Newtonsoft JSON string. The data comes either as base64 text in the request or as a binary
 * stream from running a workflow. Each method builds its own renderer over the injected cache, so
 * documents loaded here stay reachable by the other viewer services sharing that cache.
 */
using Microsoft.Extensions.Caching.Memory;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services.Execution;
using Syncfusion.EJ2.PdfViewer;
using Newtonsoft.Json;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer;

public class GenericDocumentViewerLoadService : IGenericDocumentViewerLoadService
{
  
  
    private readonly IMemoryCache cache;
    private readonly IExecutionService executionService;

    public GenericDocumentViewerLoadService(IMemoryCache cache, IExecutionService executionService)
    {
      this.cache = cache ?? throw new ArgumentNullException(nameof (cache));
      this.executionService = executionService ?? throw new ArgumentNullException(nameof (executionService));
    }

    public object Load(Dictionary<string, string> doc)
    {
     PdfRenderer pdfRenders = new PdfRenderer(cache);
    // Starts empty, so a null request or one without a "document" key still reaches Load with a
    // zero-length stream.
    MemoryStream stream = new MemoryStream();
      if (doc != null && doc.ContainsKey("document"))
      {
        // An "isFileName" entry is needed whenever "document" is present, and a missing key or a
        // value other than true or false throws before any decoding.
        if (bool.Parse(doc["isFileName"]))
        {
          string s = doc["document"];
          try
          {
            if (!string.IsNullOrEmpty(s))
            {
              byte[] buffer = Convert.FromBase64String(s);
              stream = new MemoryStream(buffer);
            }
            else
            {
              throw new Exception("Document is null or empty");
            }
          }
          catch (Exception e)
          {
            // In this branch, empty input and base64 decode failures are rethrown as a plain
            // Exception with the original message appended.
            throw new Exception("Something went wrong in parsing to byte[] \\n" + e.Message);
          }
        }
        else
        {
          // In this branch, decode errors propagate unwrapped as a FormatException.
          byte[] buffer = Convert.FromBase64String(doc["document"]);
          stream = new MemoryStream(buffer);
        }
      }
      
      stream.Position = 0;
      return JsonConvert.SerializeObject(pdfRenders.Load(stream, doc));
    }

    public object GetThanLoad(
        Dictionary<string, string> document,
        ISessionContext sessionContext,
        BinaryDataSourceExecutionDto binaryDataSourceExecutionDto)
    {
      switch (binaryDataSourceExecutionDto)
      {
        case null:
          // When no execution data is given, nothing is loaded and the caller receives null.
          return null;
        default:
          BinaryDataSourceExecutionDto sourceExecutionDto = binaryDataSourceExecutionDto;
          // Blocks on the asynchronous workflow execution, so any failure surfaces as an
          // AggregateException from Result.
          Stream result = this.executionService.ExecuteBinaryAsync(sessionContext, BinaryDataSourceExecution.CreateInstance(sourceExecutionDto.WorkflowId, sourceExecutionDto.RowFilter, sourceExecutionDto.GlobalVariables)).Result;
          PdfRenderer pdfRenders = new PdfRenderer(this.cache);
          return JsonConvert.SerializeObject(pdfRenders.Load(result, document));
      }
    }

    public string Download(Dictionary<string, string> document)
    {
      PdfRenderer pdfRenders = new PdfRenderer(this.cache);
      return pdfRenders.GetDocumentAsBase64(document);
    }
}
