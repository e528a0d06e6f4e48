/*
 * XML-serializable anonymous type holding a single device id, with an expandable object type
 * converter.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

#nullable disable
namespace ElbeRix.Portal.Web.Requests;

[Serializable]
[XmlType(AnonymousType = true)]
[TypeConverter(typeof (ExpandableObjectConverter))]
public class Reader
{
  public string DeviceId { get; set; }
}
