/*
 * Loads a JavaScript module through dynamic import and returns it as a present maybe. Any
 * exception during the import becomes an empty maybe instead.
 */
using Microsoft.JSInterop;

using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public static class JsRuntimeExtensions
    {
        public static async ValueTask<IMaybe<IJSObjectReference>> ImportModule(this IJSRuntime jsRef, string path)
        {
            try
            {
                return (await jsRef.InvokeAsync<IJSObjectReference>("import", path)).ToSome();
            }
            catch
            {
                return Actually.No<IJSObjectReference>();
            }
        }
    }
}
