/*
 * Hosts a script-driven signature pad on a canvas and reports the current signature string through
 * OnCanvasChanged. After the first render it imports a script module and registers the pad with a
 * reference back to this component. If an image was restored before the pad existed, it is pushed
 * to the pad at that point. SignatureDataChangedAsync is callable from script: it reads the pad's
 * current value back and forwards it to listeners. Restoring from a stream stores the bytes as
 * base64 and shows them, clearing resets the pad and reports an empty string, and disposal tears
 * down the pad, the module and the .NET reference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Components;

public partial class CanvasSignature : ComponentBase, IAsyncDisposable
{
    [Parameter] public EventCallback<string> OnCanvasChanged { get; set; }

    /// <summary>
    /// Unique per instance, so several pads on one page get distinct canvas ids.
    /// </summary>
    private readonly string _id = Guid.NewGuid().ToString();

    /// <summary>
    /// Stays empty until the first render imports the script; pad calls go through IfSome or
    /// TryGetValue, so calls made before then, or after disposal, do nothing.
    /// </summary>
    private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();
    /// <summary>
    /// Latest signature value, set by restores and pad changes and cleared by ClearImage.
    /// </summary>
    private string _url = string.Empty;

    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "style", "height: 204px; width: 688px;");
        __builder.OpenElement(2, "canvas");
        __builder.AddAttribute(3, "id", _id);
        __builder.AddAttribute(4, "class", "signatureBackground");
        // Every script call addresses the canvas through this captured reference, so it is only
        // meaningful after the first render.
        __builder.AddElementReferenceCapture(5, __value => _canvas = __value);
        __builder.CloseElement();
        __builder.CloseElement();
    }


    private DotNetObjectReference<CanvasSignature>? _dotnetObjectRef;
    private ElementReference _canvas;

    // ReSharper disable once StructuredMessageTemplateProblem
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Handed to addPad so the script can call SignatureDataChangedAsync; it is released in
            // DisposeAsync.
            _dotnetObjectRef = DotNetObjectReference.Create(this);

            _module = await JsRuntime.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/Signature.js");

            if (_module.TryGetValue(out var moduleRef))
            {
                await moduleRef.InvokeVoidAsync("addPad", _dotnetObjectRef, _canvas);
                // A restore that ran before the module loaded could only store _url, so it is
                // replayed here once the pad exists.
                if (!string.IsNullOrEmpty(_url))
                {
                    SetImage(_url);
                }
            }
        }
    }

    public void ClearImage()
    {
        _module.IfSome(x => x.InvokeVoidAsync("clearPad", _canvas));
        _url = string.Empty;
        OnCanvasChanged.InvokeAsync(_url);
    }

    private void SetImage(string url)
    {
        _module.IfSome(x => x.InvokeVoidAsync("updatePadImage", _canvas, url));
    }


    public async Task RestoreSignatureCanvasFromStreamAsync(Func<Task<Stream>> source)
    {
        await using var fileStream = await source();
        var stream = new BinaryReader(fileStream);
        // The whole stream is read in one call, sized from its Length; for example 3 bytes become
        // a 4-character base64 string.
        var imgByte = stream.ReadBytes((int)fileStream.Length);
        _url = Convert.ToBase64String(imgByte);
        SetImage(_url);
    }


    [JSInvokable]
    public async Task SignatureDataChangedAsync()
    {
        if (!_module.TryGetValue(out var moduleRef))
        {
            return;
        }

        // The script's getUrl value replaces _url before listeners are told.
        var newValue = await moduleRef.InvokeAsync<string>("getUrl", _canvas);

        try
        {
            _url = newValue;
        }
        catch (Exception)
        {
            _url = string.Empty;
        }

        await OnCanvasChanged.InvokeAsync(_url);
    }

    public async ValueTask DisposeAsync()
    {
        // disposePad needs the module, so it runs before the module is disposed; clearing _module
        // afterwards makes later pad calls no-ops.
        if (_module.TryGetValue(out var module))
        {
            await module.InvokeVoidAsync("disposePad", _canvas);
            await module.DisposeAsync();
            _module = Actually.No<IJSObjectReference>();
        }

        _dotnetObjectRef?.Dispose();
    }
}
