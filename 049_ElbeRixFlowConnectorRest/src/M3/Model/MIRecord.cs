/*
 * Holds one returned row as a list of name-value pairs, read from either XML or JSON under the
 * same names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Connector.Rest.M3.Model;

[DisplayName("MIRecord")]
public class MIRecord
{
    [XmlElement("RowIndex")]
    [JsonProperty("RowIndex")]
    public string RowIndex { get; set; }

    [JsonProperty("NameValue")]
    [XmlElement("NameValue")]
    public List<NameValue> NameValue { get; set; }
        
    /// <summary>
    /// Looks up the first pair whose name matches exactly and trims trailing whitespace, so "AB  "
    /// gives "AB"; an absent name yields an empty string.
    /// </summary>
    internal string this[string name]
    {
        get => NameValue.FirstOrDefault(nv => nv.Name == name)?.Value.TrimEnd() ?? string.Empty;
    }
}
