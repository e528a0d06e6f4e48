/*
 * Builds a MoveForwardRequest by deserializing the JSON text in the form field "model" with
 * NServiceKit's JsonSerializer. Uploaded files are not read here.
 */
using NServiceKit.ServiceHost;
using NServiceKit.Text;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests.Helpers
{
    public class MoveForwardRequestDeserializer : IMoveForwardRequestDeserializer
    {
        public MoveForwardRequest Deserialize(IHttpRequest request)
        {
            var model = request.FormData["model"];
           
            return JsonSerializer.DeserializeFromString<MoveForwardRequest>(model);
        }
    }
}
