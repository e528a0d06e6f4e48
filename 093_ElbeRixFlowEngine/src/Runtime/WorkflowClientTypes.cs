/*
 * Client kinds numbered implicitly from 0; AndroidPhone and ApplePhone alias Android and iOS.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Runtime
{
    public enum WorkflowClientTypes
    {
        Android,
        iOS,
        WindowsCE,
        Designer,
        Machine,
        Web,
        Portal,
        TestBench,
        UniversalWindows,
        AndroidPhone = Android,
        ApplePhone = iOS,
        /// <summary>
        /// Pocket is set explicitly to 9, which is UniversalWindows plus 1. Without it, Pocket
        /// would follow ApplePhone as 2 and clash with WindowsCE. RemoteScan through BarcodeScanner
        /// then run from 10 to 14.
        /// </summary>
        Pocket = UniversalWindows + 1,
        RemoteScan,
        Pda,
        Desktop,
        WindowsPhone,
        BarcodeScanner
    }
}
