/*
 * Holds one field of an MIRecord, its name and its value, under the same element and key names in
 * XML and JSON.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Connector.Rest.M3.Model;

[DisplayName("NameValue")]
public class NameValue
{
    [XmlElement("Name")]
    [JsonProperty("Name")]
    public string Name { get; set; }
        
    [XmlElement("Value")]
    [JsonProperty("Value")]
    public string Value { get; set; }
}
