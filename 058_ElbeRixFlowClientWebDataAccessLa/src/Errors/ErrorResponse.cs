using Newtonsoft.Json;
using ElbeRix.Flow.Client.Web.ErrorHandling.Enums;
using System.Net;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Errors
{
    /// <summary>
    /// Error Response with information of identification of non CrmWeb thrown errors. e.g. Service errors, Server Errors
    /// Information want to be sended to the client application
    /// </summary>
    public class ErrorResponse
    {
        public RootErrorComponent RootComponent { get; set; }

        public string Reason { get; set; }

        public string DetailedText { get; set; }

        public string TechnicalInfo { get; set; }

        public HttpStatusCode ErrorCode { get; set; }

        /// <summary>
        /// Serialises every public property; ErrorCode becomes its numeric value under default
        /// Json.NET settings, e.g. 500.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
