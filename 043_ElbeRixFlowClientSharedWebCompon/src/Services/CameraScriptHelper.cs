/*
 * Drives a browser camera through a JavaScript module that is loaded on first use, passing the
 * element ids for the video feed and the captured frame. Each public call first awaits EnsureInit,
 * which imports the module and creates a DotNetObjectReference to this instance so the script can
 * call back. JSInvokable callbacks turn script notifications into .NET events: an image, the
 * camera starting, denied permission, or an empty camera list. DisposeAsync releases both the
 * reference and the module; a later call would initialise them again.
 */
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;
using Microsoft.JSInterop;
using static ElbeRix.Framework.Util.MaybeExtensions;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

public class CameraScriptHelper: IAsyncDisposable
{
    private readonly IJSRuntime _js;
    /// <summary>
    /// Handed to the script so it can call the JSInvokable methods. It keeps this instance
    /// reachable from script until it is disposed.
    /// </summary>
    private IMaybe<DotNetObjectReference<CameraScriptHelper>> _currentRef = Actually.No<DotNetObjectReference<CameraScriptHelper>>();
    private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();

    /// <summary>
    /// Empty until SetCameras replaces the whole list with the devices the script reports.
    /// </summary>
    public List<CameraInfo> Cameras { get; private set; } = new();

    public CameraScriptHelper(IJSRuntime js)
    {
        _js = js;
    }

    private bool IsInitialized => _module.IsSome();

    public class CameraInfo
    {
        public required string Id { get; set; }
        public required string Label { get; set; }
    }

    public event EventHandler<string>? OnImageChanged;
    public event EventHandler? OnCameraEnabled;
    public event EventHandler? OnCameraPermissionDenied;
    public event EventHandler? OnNoCameraFound;

    private async ValueTask EnsureInit()
    {
        // Only the module is checked, because the reference is created straight after the module
        // in the same call.
        if (IsInitialized) return;

        _module = await _js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/Webcam.js");
        _currentRef = DotNetObjectReference.Create(this).ToSome();
    }

    public async ValueTask DeletePicture()
    {
        await EnsureInit();
        if (_module.TryGetValue(out var module))
        {
            // Needs no callback reference, so only the module has to be present.
            await module.InvokeVoidAsync("deletePicture", ["currentFrame"]);
        }
    }

    public async ValueTask DetectCameras()
    {
        await EnsureInit();
        if (_module.TryGetValue(out var module) && _currentRef.TryGetValue(out var reference))
        {
            // populateCameras returns nothing. The device list can only come back through
            // JSInvokable methods such as SetCameras.
            await module.InvokeVoidAsync("populateCameras", [reference]);
        }
    }

    public async ValueTask StartVideo(string deviceId)
    {
        await EnsureInit();
        if (_module.TryGetValue(out var module) && _currentRef.TryGetValue(out var reference))
        {
            // Passes the videoFeed element id, the callback reference and the chosen device id to
            // the script.
            await module.InvokeVoidAsync("startVideo", ["videoFeed", reference, deviceId]);
        }
    }

    public async ValueTask StopVideo()
    {
        await EnsureInit();
        if (_module.TryGetValue(out var module))
        {
            await module.InvokeVoidAsync("stopVideo");
        }
    }

    public async ValueTask<string> CaptureFrame()
    {
        await EnsureInit();
        if (_module.TryGetValue(out var module) && _currentRef.TryGetValue(out var reference))
        {
            // The frame comes back from the script as a string. If either field is still none, an
            // empty string is returned instead.
            return await module.InvokeAsync<string>("getFrame", ["videoFeed", "currentFrame", reference]);
        }

        return string.Empty;
    }

    public async ValueTask DisposeAsync()
    {
        // Each field is reset to none after release, so a second DisposeAsync call does nothing.
        if (_currentRef.TryGetValue(out var dotNetRef))
        {
            dotNetRef.Dispose();
            _currentRef = Actually.No<DotNetObjectReference<CameraScriptHelper>>();
        }

        if (_module.TryGetValue(out var module))
        {
            await module.DisposeAsync();
            _module = Actually.No<IJSObjectReference>();
        }
    }

    [JSInvokable]
    public void ProcessImage(string imageString) => OnImageChanged?.Invoke(this, imageString);

    [JSInvokable]
    public void CameraEnabled() => OnCameraEnabled?.Invoke(this, EventArgs.Empty);

    [JSInvokable]
    public void SetCameras(List<CameraInfo> cameras)
    {
        // An empty list still replaces the previous one and raises OnNoCameraFound. A non-empty
        // list raises no event.
        Cameras = cameras;
        if (Cameras.Count == 0) OnNoCameraFound?.Invoke(this, EventArgs.Empty);
    }

    [JSInvokable]
    public void CameraPermissionDenied() => OnCameraPermissionDenied?.Invoke(this, EventArgs.Empty);
}
