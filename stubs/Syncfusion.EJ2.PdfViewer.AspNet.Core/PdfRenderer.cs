// Stand-in for the Syncfusion PDF viewer server package (Syncfusion.EJ2.PdfViewer.AspNet.Core),
// which NuGet does not serve here. It holds only the members that 038's GenericDocumentViewer
// services call, so that the document viewer runs: Load keeps the document's bytes in the memory
// cache under a hashId that the client sends back, counts its pages, and Download/Unload work on
// the cached bytes. It renders nothing: pages, thumbnails and print images carry no image, and
// bookmarks and annotation comments come back empty.
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Caching.Memory;

namespace Syncfusion.EJ2.PdfViewer;

public class PdfRenderer
{
    private readonly IMemoryCache cache;

    public PdfRenderer(IMemoryCache cache)
    {
        this.cache = cache;
    }

    /// <summary>
    /// Caches the document and returns its hashId and page count.
    /// </summary>
    public object Load(Stream stream, Dictionary<string, string> jsonObject)
    {
        using var buffer = new MemoryStream();
        stream.CopyTo(buffer);
        var bytes = buffer.ToArray();
        var hashId = "pdfviewer_" + Guid.NewGuid().ToString("N");
        cache.Set(hashId, bytes);
        return new Dictionary<string, object>
        {
            ["hashId"] = hashId,
            ["uniqueId"] = Value(jsonObject, "uniqueId") ?? hashId,
            ["pageCount"] = CountPages(bytes)
        };
    }

    public object GetPage(Dictionary<string, string> jsonObject)
    {
        return PageResult(jsonObject, "pageNumber");
    }

    public object GetPrintImage(Dictionary<string, string> jsonObject)
    {
        return PageResult(jsonObject, "pageNumber");
    }

    public object GetThumbnailImages(Dictionary<string, string> jsonObject)
    {
        Document(jsonObject);
        return new Dictionary<string, object> { ["thumbnailImage"] = new List<string>(), ["startPage"] = Value(jsonObject, "startPage") };
    }

    public object GetBookmarks(Dictionary<string, string> jsonObject)
    {
        Document(jsonObject);
        return new Dictionary<string, object> { ["bookmarks"] = new List<object>() };
    }

    public object GetAnnotationComments(Dictionary<string, string> jsonObject)
    {
        Document(jsonObject);
        return new Dictionary<string, object> { ["annotationComments"] = new List<object>() };
    }

    /// <summary>
    /// Returns the cached document as a data URL.
    /// </summary>
    public string GetDocumentAsBase64(Dictionary<string, string> jsonObject)
    {
        return "data:application/pdf;base64," + Convert.ToBase64String(Document(jsonObject));
    }

    public void ClearCache(Dictionary<string, string> jsonObject)
    {
        var hashId = Value(jsonObject, "hashId");
        if (hashId != null)
            cache.Remove(hashId);
    }

    private Dictionary<string, object> PageResult(Dictionary<string, string> jsonObject, string pageKey)
    {
        Document(jsonObject);
        return new Dictionary<string, object> { ["pageNumber"] = Value(jsonObject, pageKey), ["image"] = null };
    }

    private byte[] Document(Dictionary<string, string> jsonObject)
    {
        var hashId = Value(jsonObject, "hashId");
        if (hashId == null || !cache.TryGetValue(hashId, out byte[] bytes))
            throw new InvalidOperationException("The document is not loaded: " + hashId);
        return bytes;
    }

    private static string Value(Dictionary<string, string> jsonObject, string key)
    {
        return jsonObject != null && jsonObject.TryGetValue(key, out var value) ? value : null;
    }

    /// <summary>
    /// Counts the page objects of an uncompressed cross-reference; where they sit in compressed
    /// object streams, takes the largest /Count of the page tree instead.
    /// </summary>
    private static int CountPages(byte[] bytes)
    {
        var text = Encoding.Latin1.GetString(bytes);
        var pages = Regex.Matches(text, @"/Type\s*/Page\b").Count;
        if (pages > 0)
            return pages;
        return Regex.Matches(text, @"/Count\s+(\d+)").Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(0).Max();
    }
}
