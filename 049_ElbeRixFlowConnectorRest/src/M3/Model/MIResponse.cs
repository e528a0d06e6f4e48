/*
 * Models a whole miaccess result, the miResult element in XML or the same keys in JSON: program
 * and transaction names, the returned rows and an optional error message.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Connector.Rest.M3.Model;

[XmlType(TypeName = "miResult", Namespace = "http://lawson.com/m3/miaccess")]
[XmlRoot(Namespace = "http://lawson.com/m3/miaccess")]
[DisplayName("MIResponse")]
public class MIResponse
{
    [XmlElement("Program")]
    [JsonProperty("Program")]
    public string Program { get; set; }

    [JsonProperty("Transaction")]
    [XmlElement("Transaction")]
    public string Transaction { get; set; }

    /// <summary>
    /// XmlElement on a list means each repeated MIRecord element directly under the root becomes
    /// one item, with no wrapping element.
    /// </summary>
    [XmlElement("MIRecord")]
    [JsonProperty("MIRecord")]
    [DataMember(Name = "MIRecord")]
    public List<MIRecord> MIRecords { get; set; }

    [XmlElement("ErrorMessage")]
    [JsonProperty("ErrorMessage")]
    [DataMember(Name = "ErrorMessage")]
    public ErrorMessage ErrorMessage { get; set; }
}
