/*
 * Carries whether an authentication callback succeeded and its optional response text, which is
 * empty by default.
 */
using ElbeRix.Framework.Util;
using static ElbeRix.Framework.Util.Actually;

namespace ElbeRix.Flow.Client.Presenter.Impl.Authentication
{
    public class CallbackResponse
    {
        public bool Success { get; set; }
        public IMaybe<string> Response { get; set; } = No<string>();
    }
}
