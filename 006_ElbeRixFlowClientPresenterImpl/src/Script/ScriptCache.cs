/*
 * Keeps per-app script text in client state. Writes go through the state writer.
 */
using Client.Core;
using Client.Core.Script;
using Client.Glossary;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Script
{
    public class ScriptCache(IClientStateReader stateReader, IClientStateWriter stateWriter) : IScriptCache
    {
        public async Task StoreScript(AppId id, string script)
        {
            await stateWriter.SetComponentScript(id, script);
        }

        public IMaybe<string> GetScript(AppId id)
        {
            // Reads the current state on each call. The result is empty when no script was stored
            // for that app id.
            if (stateReader.GetState().ComponentScripts.TryGetValue(id, out var script))
                return Actually.Yes(script);

            return Actually.No<string>();
        }
    }
}
