/*
 * Plain carriers for one recorded exchange passed into SimletGenerator, which reads the request's
 * method, URL and body.
 */
using System.Net.Http;

namespace Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.SimletGenerator;

public class SimletRequest
{
    public string Method { get; set; }
    public string Url { get; set; }
    public Dictionary<string, string> Headers { get; set; }
    public string? Body { get; set; }
}

public class SimletResponse
{
    public int StatusCode { get; set; }
    public Dictionary<string, string> Headers { get; set; }
    public string Body { get; set; }
    /// <summary>
    /// Milliseconds; SimletGenerator uses this value as both latency bounds.
    /// </summary>
    public int ResponseTimeMs { get; set; }
}
