/*
 * Registers the JSON module into a mutable scope, and the HTTP module too, but only when the local
 * feature set enables it.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    using ElbeRix.Coding.FeatureFlags;
    using ElbeRix.Flow.Engine.Scripting.Modules;

    public static class StandardModules
    {
        public static void Register(IMutableScope scope)
        {
            JsonModule.Register(scope);
            if (FeatureSet.Local.HasFeature(FlowFeature.FlowScriptHTTPModule))
                HttpModule.Register(scope);
        }
    }
}
