using System.Runtime.Serialization;

namespace ElbeRix.Flow.Communication.DC.Administration.Configuration
{
    /// <summary>
    ///     Object representing server configuration data
    /// </summary>
    [DataContract]
    public class SharedServerConfiguration
    {
        /// <summary>
        /// When true, the server requires users to sign in.
        /// </summary>
        [DataMember]
        public bool ForceLogin { get; set; }
    }
}
