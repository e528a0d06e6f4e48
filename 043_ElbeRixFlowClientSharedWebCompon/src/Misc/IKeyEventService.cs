namespace ElbeRix.Flow.Client.SharedWebComponents.Misc;

using Microsoft.AspNetCore.Components.Web;
using System;
using System.Threading.Tasks;

/// <summary>
/// Connects listeners that receive key down events.
/// </summary>
public interface IKeyEventService
{
    /// <summary>
    /// Connects the given listener to receive key down events.
    /// </summary>
    /// <param name="listener">The listener to connect for key down events.</param>
    /// <param name="indexKey">The connected listener is added at this position to the list of listener.</param>
    /// <returns>
    /// The connection id to identify the connection.
    /// </returns>
    public Guid Connect(IKeyListener listener, int indexKey = 0);

    /// <summary>
    /// Disconnects from receiving key down events for the listener with giving connection id.
    /// </summary>
    /// <param name="connectionId">The id of the listener to remove.</param>
    public void Disconnect(Guid connectionId);
}

/// <summary>
/// A listener that listens for key down events. The OnKeyDown method is called on key down event.
/// </summary>
public interface IKeyListener
{
    /// <summary>
    ///     Called on key down.
    /// </summary>
    public ValueTask<bool> OnKeyDown(KeyboardEventArgs args, int id = -1);
}
