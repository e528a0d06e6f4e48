using System;

namespace ElbeRix.Portal.Web.Serialization
{
    /// <summary>
    /// Marks a request or view model of the portal's services as one read and written in the XmlSerializer's form
    /// when XML is asked for; the services answer JSON.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class XmlSerializerFormatAttribute : Attribute
    {
    }
}
