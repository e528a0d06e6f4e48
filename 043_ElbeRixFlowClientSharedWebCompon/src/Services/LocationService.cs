/*
 * Gets the browser's GPS position through a JavaScript module and turns its callback into an
 * awaitable result. Each request gets a Guid and a TaskCompletionSource in _pendingRequests. The
 * script calls ReceiveLocationResponse with that Guid to complete the task, while a timeout token
 * cancels it. Failure and timeout both return None, and the entry is removed in every case.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

public class LocationService : IGpsService
{
    /// <summary>
    /// Passed to the script so that it can call ReceiveLocationResponse back on this same instance.
    /// </summary>
    private readonly DotNetObjectReference<LocationService> _currentRef;
    private readonly IJSRuntime _js;
    private readonly IDictionary<Guid, TaskCompletionSource<GpsLocation>> _pendingRequests
        = new Dictionary<Guid, TaskCompletionSource<GpsLocation>>();
    private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();
    private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

    public LocationService(IJSRuntime js)
    {
        _js = js;
        _currentRef = DotNetObjectReference.Create(this);
    }

    /// <summary>
    /// The semaphore lets only one caller import the module at a time, so concurrent first requests
    /// do not import it twice.
    /// </summary>
    private async Task EnsureModule()
    {
        await _semaphore.WaitAsync();
        
        if (_module.IsSome())
        {
            _semaphore.Release();  // Release the semaphore upon exit
            return;
        }
        
        var modulePath = "./_content/ElbeRix.Flow.Client.SharedWebComponents/LocationService.js";
        _module = await _js.ImportModule(modulePath);
    
        _semaphore.Release();  // Release the semaphore upon exit
    }

    public async Task<IMaybe<GpsLocation>> GetGpsLocation(int timeout)
    {
        await EnsureModule();
        
        var requestId = Guid.NewGuid();
        
        try
        {
            var tcs = new TaskCompletionSource<GpsLocation>();
            // The timeout is in milliseconds; when it elapses, the pending task is cancelled, the
            // await below throws, and None is returned.
            var cts = new CancellationTokenSource(timeout);
            cts.Token.Register(() => tcs.TrySetCanceled());

            _pendingRequests.Add(requestId, tcs);

            if (_module.TryGetValue(out var module))
            {
                // This call only starts the lookup; the position arrives later through
                // ReceiveLocationResponse, so awaiting tcs.Task is what actually waits for it.
                await module.InvokeVoidAsync("getLocation", cts.Token, requestId, _currentRef);
            }
            else
            {
                throw new ArgumentException("Missing location service");
            }

            GpsLocation gpsLocation = await tcs.Task;

            if (_pendingRequests.ContainsKey(requestId))
            {
                _pendingRequests.Remove(requestId);
            }
            return gpsLocation.ToSome();
        }
        catch (Exception)
        {
            if (_pendingRequests.ContainsKey(requestId))
            {
                _pendingRequests.Remove(requestId);
            }
            return new None<GpsLocation>();
        }
    }
    
    [JSInvokable("ReceiveLocationResponse")]
    public void ReceiveLocationResponse(Guid requestId, GpsLocation location)
    {
        // Responses for unknown or already removed ids are ignored, and a null location cancels
        // the waiting request so that it returns None.
        if (_pendingRequests.TryGetValue(requestId, out var tcs))
        {
            if (location != null)
            {
                tcs.TrySetResult(location);
            }
            else
            {
                tcs.TrySetCanceled();
            }
        }
    }
}
