namespace ElbeRix.Flow.ApiConnector.WebServiceApi.Compile
{
    /// <summary>
    /// Describes a serializer used at runtime by a WCF connector
    /// </summary>
    public enum WcfSerializerType
    {
        /// <summary>
        /// Let compiler decied what serialization strategy should be used
        /// </summary>
        Auto = 0,

        /// <summary>
        /// Use the DataContractSerializer
        /// </summary>
        DataContractSerializer = 1,

        /// <summary>
        /// Use the XmlSerializer
        /// </summary>
        XmlSerializer = 2
    }
}
