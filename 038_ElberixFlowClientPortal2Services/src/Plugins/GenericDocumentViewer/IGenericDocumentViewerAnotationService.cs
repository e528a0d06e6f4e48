/*
 * Declares rendering annotation comments from a string dictionary request, returning an untyped
 * object.
 */
using System.Collections.Generic;

namespace  Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer
{
    public interface IGenericDocumentViewerAnotationService
    {
        object RenderAnnotationComments(Dictionary<string, string> request);
    }
}
