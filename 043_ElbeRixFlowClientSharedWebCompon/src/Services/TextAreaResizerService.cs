/*
 * Connects text areas to a JavaScript resizer module. Setup imports the module, and Init then asks
 * it to initialize one element by id and hands back the resulting JS object reference.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

using Framework.Util;
using Microsoft.JSInterop;
using Misc;
using System.Threading.Tasks;

public class TextAreaResizerService
{
    private readonly IJSRuntime _js;
    private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();

    public TextAreaResizerService(IJSRuntime js)
    {
        _js = js;
    }

    public async Task Setup()
    {
        _module = await _js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/TextAreaResizer.js");
    }

    public async Task<IMaybe<IJSObjectReference>> Init(string elementId)
    {
        // Before Setup has finished there is no module, so Init reports None instead of failing.
        if (_module.IsNone())
        {
            return Actually.No<IJSObjectReference>();
        }

        if (_module.TryGetValue(out var module))
        {
            // Call the "initialize" JavaScript function with the element ID, and get back a JS object reference
            var elementRef = await module.InvokeAsync<IJSObjectReference?>("initialize", elementId);

            // A null reply from the JavaScript side is also mapped to None, so callers have a
            // single empty case to handle.
            return elementRef is null ? Actually.No<IJSObjectReference>() : Actually.Yes(elementRef);
        }

        return Actually.No<IJSObjectReference>();
    }
}
