using Microsoft.AspNetCore.Components;

namespace ElbeRix.Flow.Client.SharedWebComponents;
/// <summary>
/// Handlers wrapped here run without the owning component re-rendering afterwards, because the
/// delegate's target is a receiver object and not the component.
/// </summary>
public static class BlazorEventUtil
{
    /// <summary>
    /// Wraps an event callback so that the event does not trigger any rerendering.
    /// </summary>
    public static Action AsNonRenderingEventHandler(Action callback) => new SyncReceiver(callback).Invoke;

    /// <summary>
    /// Wraps an event callback so that the event does not trigger any rerendering.
    /// </summary>
    public static Action<TValue> AsNonRenderingEventHandler<TValue>(Action<TValue> callback) => new SyncReceiver<TValue>(callback).Invoke;

    /// <summary>
    /// Wraps an event callback so that the event does not trigger any rerendering.
    /// </summary>
    public static Func<Task> AsNonRenderingEventHandler(Func<Task> callback) => new AsyncReceiver(callback).Invoke;

    /// <summary>
    /// Wraps an event callback so that the event does not trigger any rerendering.
    /// </summary>
    public static Func<TValue, Task> AsNonRenderingEventHandler<TValue>(Func<TValue, Task> callback) => new AsyncReceiver<TValue>(callback).Invoke;

    private record SyncReceiver(Action Callback) : ReceiverBase
    {
        public void Invoke() => Callback();
    }

    private record SyncReceiver<T>(Action<T> Callback) : ReceiverBase
    {
        public void Invoke(T arg) => Callback(arg);
    }

    private record AsyncReceiver(Func<Task> Callback) : ReceiverBase
    {
        public Task Invoke() => Callback();
    }

    private record AsyncReceiver<T>(Func<T, Task> Callback) : ReceiverBase
    {
        public Task Invoke(T arg) => Callback(arg);
    }

    /// <summary>
    /// Blazor hands an event to the delegate target when it implements IHandleEvent. This base
    /// takes over that role from the component and only runs the callback, so StateHasChanged is
    /// never called.
    /// </summary>
    private record ReceiverBase : IHandleEvent
    {
        public Task HandleEventAsync(EventCallbackWorkItem item, object? arg)
        {
            return item.InvokeAsync(arg);
        }
    }
}
