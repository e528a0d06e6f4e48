/*
 * Declares rendering thumbnail images from a string dictionary, returning an untyped object.
 */
using System.Collections.Generic;

namespace  Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer
{
    public interface IGenericDocumentViewerThumbnailService
    {
        object RenderThumbnailImages(Dictionary<string, string> dto);
    }
}
