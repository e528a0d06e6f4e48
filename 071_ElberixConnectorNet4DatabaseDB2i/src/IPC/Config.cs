using System.Runtime.Serialization;

namespace Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas.IPC
{
    /// <summary>The configuration argument of the runtime's WCF contracts; nothing reads a member of it.</summary>
    [DataContract]
    public class Config
    {
    }
}
