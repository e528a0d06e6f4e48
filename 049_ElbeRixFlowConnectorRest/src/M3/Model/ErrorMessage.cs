/*
 * Maps an error from the miaccess XML namespace, or from a JSON object, onto one class; code, type
 * and cfg arrive as XML attributes.
 */
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Connector.Rest.M3.Model;

[XmlType(TypeName = "ErrorMessage", Namespace = "http://lawson.com/m3/miaccess")]
[XmlRoot(Namespace = "http://lawson.com/m3/miaccess")]
public class ErrorMessage
{
    /// <summary>
    /// The JSON key for the message is capitalized, while the other keys are lower case.
    /// </summary>
    [JsonProperty("Message")]
    [XmlElement("Message")]
    [XmlText]
    public string Message { get; set; }
        
    [JsonProperty("code")]
    [XmlAttribute("code")]
    public string Code { get; set; }
        
    [JsonProperty("type")]
    [XmlAttribute("type")]
    public string Type { get; set; }

    [JsonProperty("cfg")]
    [XmlAttribute("cfg")]
    public string Cfg { get; set; }
}
