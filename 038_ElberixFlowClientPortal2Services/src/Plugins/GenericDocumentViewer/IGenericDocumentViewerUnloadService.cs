/*
 * Declares unloading a document described by a string dictionary, returning an untyped object.
 */
using System.Collections.Generic;

namespace  Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer
{
    public interface IGenericDocumentViewerUnloadService
    {
        object Unload(System.Collections.Generic.Dictionary<string, string> jsonObject);
    }
}
