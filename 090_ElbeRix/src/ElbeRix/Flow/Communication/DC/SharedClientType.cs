namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// This contract describes the type of a client
    /// </summary>
    public enum SharedClientType
    {
        /// <summary>
        /// The Client is an Android device
        /// </summary>
        Android = 0,
        /// <summary>
        /// The Client is an iOS device
        /// </summary>
        iOS = 1,
        /// <summary>
        /// The Client is a web browser
        /// </summary>
        Web = 2,
        /// <summary>
        /// The Client is a Windows CE device
        /// </summary>
        CE = 3,

        /// <summary>
        /// Gateway for External Applications
        /// </summary>
        Portal = 4,
        /// <summary>
        /// The client is a machine.
        /// </summary>
        Machine = 5,
        /// <summary>
        /// The client is a designer.
        /// </summary>
        Designer = 6,
        /// <summary>
        /// The client is a testbench.
        /// </summary>
        TestBench = 7,

        /// <summary>
        /// A Windows 10 application
        /// </summary>
        UniversalWindows = 8,

        /// <summary>
        /// The client is a Flow Connector handler
        /// </summary>
        FlowConnector = 9
    }
}
