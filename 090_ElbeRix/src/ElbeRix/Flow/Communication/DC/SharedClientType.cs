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
        FlowConnector = 9,

        // Added later for the newer clients; appended so the values above stay.

        /// <summary>
        /// An Apple phone or tablet as the newer clients name it
        /// </summary>
        Ios = 10,
        /// <summary>
        /// A pocket-sized device
        /// </summary>
        Pocket = 11,
        /// <summary>
        /// A remote scanning device
        /// </summary>
        RemoteScan = 12,
        /// <summary>
        /// A PDA
        /// </summary>
        Pda = 13,
        /// <summary>
        /// A desktop computer
        /// </summary>
        Desktop = 14,
        /// <summary>
        /// A Windows Phone device
        /// </summary>
        WindowsPhone = 15,
        /// <summary>
        /// A barcode scanner
        /// </summary>
        BarcodeScanner = 16,
        /// <summary>
        /// The mobile client; it fetches no theme
        /// </summary>
        MobileClient = 17,
        /// <summary>
        /// The next-generation mobile client; it fetches no theme
        /// </summary>
        MobileClientNEXT = 18,
        /// <summary>
        /// The client is a modeler.
        /// </summary>
        Modeler = 19,
        /// <summary>
        /// A web browser showing a preview
        /// </summary>
        WebPreview = 20,
        /// <summary>
        /// The client type is not known
        /// </summary>
        Unknown = 21
    }
}
