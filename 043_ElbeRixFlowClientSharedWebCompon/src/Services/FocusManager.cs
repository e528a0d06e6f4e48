/*
 * Moves keyboard focus to an element by id, or scrolls to it, through a browser script module.
 * Setup must be awaited first; until then, both methods return without doing anything.
 */
using Microsoft.JSInterop;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;
using static ElbeRix.Framework.Util.MaybeExtensions;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

public class FocusManager
{
    private readonly IJSRuntime _jsRuntime;
    private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();

    public FocusManager(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public async Task Setup()
    {
        // Every call imports the module again and replaces the stored reference.
        _module = await _jsRuntime.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/FocusManager.js");
    }

    public async ValueTask FocusElement(string elementId)
    {
        if (_module.TryGetValue(out var mod))
        {
            await mod.InvokeVoidAsync("focusElement", elementId);
        }
    }

    public async ValueTask ScrollToElement(string elementId)
    {
        if (_module.TryGetValue(out var mod))
        {
            await mod.InvokeVoidAsync("scrollToFragmentView", elementId);
        }
    }
}
