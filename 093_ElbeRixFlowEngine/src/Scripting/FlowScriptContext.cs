/*
 * Holds a FlowScript version. LatestVersion returns V614, and None is a shared context using Orig.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    public class FlowScriptContext
    {
        public FlowScriptContext(FlowScriptVersion version)
        {
            Version = version;
        }

        public FlowScriptVersion Version { get; }

        public static FlowScriptVersion LatestVersion => FlowScriptVersion.V614;

        public static FlowScriptContext None { get; } = new FlowScriptContext(FlowScriptVersion.Orig);
    }
}
