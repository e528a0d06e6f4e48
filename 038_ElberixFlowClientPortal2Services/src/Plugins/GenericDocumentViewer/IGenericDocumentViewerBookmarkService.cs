/*
 * Declares reading bookmarks from a string dictionary, returning an untyped object.
 */
using System.Collections.Generic;

namespace  Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer
{
    public interface IGenericDocumentViewerBookmarkService
    {
        object GetBookmarks(Dictionary<string, string> dto);
    }
}
