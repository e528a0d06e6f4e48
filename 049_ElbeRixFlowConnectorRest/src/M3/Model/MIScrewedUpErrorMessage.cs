/*
 * Reads an error that arrives as its own ErrorMessage root element in the miaccess namespace, from
 * XML or JSON, with one more attribute than ErrorMessage.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Connector.Rest.M3.Model;

[XmlRoot(ElementName = "ErrorMessage", Namespace = "http://lawson.com/m3/miaccess")]
[DisplayName("ErrorMessage")]
public class MIScrewedUpErrorMessage
{
    /// <summary>
    /// Message is read here only as a child element, whereas ErrorMessage also maps it to the
    /// element's text.
    /// </summary>
    [XmlElement("Message")]
    [JsonProperty("Message")]
    public string Message { get; set; }
        
    [XmlAttribute(AttributeName = "code")]
    [JsonProperty("code")]
    public string Code { get; set; }

    [XmlAttribute(AttributeName = "cfg")]
    [JsonProperty("cfg")]
    public string Cfg { get; set; }
        
    /// <summary>
    /// The field attribute has no counterpart in ErrorMessage, so it is kept only when this class
    /// is used.
    /// </summary>
    [XmlAttribute(AttributeName = "field")]
    [JsonProperty("field")]
    public string Field { get; set; }
        
    [XmlAttribute(AttributeName = "type")]
    [JsonProperty("type")]
    public string Type { get; set; }
}
