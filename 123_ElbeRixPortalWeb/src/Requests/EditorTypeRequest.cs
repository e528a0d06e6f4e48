/*
 * Empty request for GET /editorType, answered with the EditorType enum names.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/editorType", "GET")]
    public class EditorTypeRequest
    {
    }
}
