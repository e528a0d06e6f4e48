/*
 * Supplies theme colors by index, reading the flow session's active theme on every call rather
 * than keeping a copy.
 */
using ElbeRix.Flow.Communication.DC.Extensions;

namespace ElbeRix.Flow.Client.Runtime
{
    public class ThemeColorProvider : IThemeColorProvider
    {
        public IFlowSession FlowSession { get; private set; }

        public ThemeColorProvider(IFlowSession flowSession)
        {
            this.FlowSession = flowSession;
        }

        public string HexColorCodeForIndexOrEmpty(int index)
        {
            return FlowSession.ActiveTheme.HexCodeForIndexOrFirstOrEmpty(index);
        }
    }
}
