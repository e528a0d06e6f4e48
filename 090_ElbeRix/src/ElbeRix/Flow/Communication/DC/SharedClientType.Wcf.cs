/*
 * Client platforms and tools, ten in all; Android is the zero value and so the default.
 */
namespace Elberix.Flow.Communication.DC
{
    public enum SharedClientType
    {
        Android,
        iOS,
        Web,
        CE,
        Portal,
        Machine,
        Designer,
        TestBench,
        UniversalWindows,
        FlowConnector
    }
}
