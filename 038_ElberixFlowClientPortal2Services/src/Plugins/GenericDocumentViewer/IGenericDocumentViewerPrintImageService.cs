/*
 * Declares printing an image from a string dictionary, returning an untyped object.
 */
using System.Collections.Generic;

namespace  Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer
{
    public interface IGenericDocumentViewerPrintImageService
    {
        object PrintImage(Dictionary<string, string> dto);
    }
}
