using System.Collections.Generic;
using System.Text;
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.Request
{
    /// <summary>
    /// One HTTP call as IRestApi sends it: the address (relative ones go to the configured base
    /// address), its headers, the body's content type and encoding, and the security definitions
    /// the operation asks for.
    /// </summary>
    public class RestRequest
    {
        public string Url { get; set; }

        public List<Tuple<string, string>> Headers { get; set; } = new List<Tuple<string, string>>();

        public List<Tuple<string, string>> CustomHeaders { get; set; } = new List<Tuple<string, string>>();

        public List<Tuple<string, string>> ContentHeaders { get; set; } = new List<Tuple<string, string>>();

        public string ContentType { get; set; }

        public Encoding ContentEncoding { get; set; } = Encoding.UTF8;

        public XmlSerializationOptions XmlOptions { get; set; }

        public string OverrideResponseContentType { get; set; }

        public List<OperationSecurityConfiguration> OperationSecurityConfigurations { get; set; } = new List<OperationSecurityConfiguration>();
    }
}
