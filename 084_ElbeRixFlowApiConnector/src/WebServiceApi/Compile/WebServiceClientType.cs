namespace ElbeRix.Flow.ApiConnector.WebServiceApi.Compile
{
    /// <summary>
    /// Describes the type of web service client to be used
    /// </summary>
    public enum WebServiceClientType
    {
        /// <summary>
        /// Use SOAP 1.1
        /// </summary>
        Soap11,

        /// <summary>
        /// Use SOAP 1.2
        /// </summary>
        Soap12,

        /// <summary>
        /// Use HTTP GET
        /// </summary>
        HttpGet,

        /// <summary>
        /// Use HTTP POST
        /// </summary>
        HttpPost
    }
}
