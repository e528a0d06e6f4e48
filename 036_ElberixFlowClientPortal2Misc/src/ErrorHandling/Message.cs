/*
 * Mutable error record with the failing RequestTarget, a reason, detail and technical text, and a
 * numeric error code held as long rather than HttpStatusCode.
 */
using Newtonsoft.Json;
using Elberix.Flow.Client.Portal2.Misc.Enums;
using RequestTarget = Elberix.Flow.Client.Portal2.Misc.Enums.RequestTarget;

namespace Elberix.Flow.Client.Portal2.Misc.ErrorHandling
{
    public class Message
    {
        public RequestTarget RootComponent { get; set; }
        public string Reason { get; set; }
        public string DetailedText { get; set; }
        public string TechnicalInfo { get; set; }
        public long ErrorCode { get; set; }
    }
}
