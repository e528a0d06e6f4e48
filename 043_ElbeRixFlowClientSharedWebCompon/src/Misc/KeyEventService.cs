/*
 * Routes browser key-down events to registered .NET listeners. Initialize imports the listener
 * script once and passes it a reference to this service, so the script can call OnKeyEventDown.
 * Listeners register with Connect, receive a Guid and leave with Disconnect.
 */
using Microsoft.JSInterop;
using ElbeRix.Framework.Util;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Concurrent;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public class KeyEventService
    {
        private readonly IJSRuntime _js;
        /// <summary>
        /// Stays empty if the import fails, so a later Initialize call tries the import again.
        /// </summary>
        private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();
        private readonly ConcurrentDictionary<Guid, Connection> _connections = new();

        public KeyEventService(IJSRuntime js)
        {
            _js = js;
        }
        public async ValueTask Initialize()
        {
            if (_module.IsSome())
                return;

            _module = await _js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/ShortcutKeyListener.js");

            if (_module.TryGetValue(out var module))
            {
                // The DotNetObjectReference is what makes the JSInvokable method below reachable
                // from the script.
                await module.InvokeAsync<IJSObjectReference>("initialize", DotNetObjectReference.Create(this));
            }
        }
        public Guid Connect(IKeyListener listener, int indexKey = 0)
        {
            var connection = new Connection(listener, indexKey);
            // A fresh id is made on every call, so the same listener connected twice gets two
            // independent entries.
            var connectionId = Guid.NewGuid();
            _connections.TryAdd(connectionId, connection);

            return connectionId;
        }

        public void Disconnect(Guid connectionId)
        {
            _connections.TryRemove(connectionId, out _);
        }

        [JSInvokable]
        public async ValueTask OnKeyEventDown(KeyboardEventArgs args, Int32 id = -1)
        {
            // Events without a key value are dropped before any listener sees them.
            if (string.IsNullOrEmpty(args.Key))
                return;

            // Highest IndexKey is asked first, and the first listener that returns true stops the
            // dispatch. Example: with listeners at 5 and 0, the 0 listener sees the key only if
            // the 5 listener returns false. The order among equal IndexKeys is not fixed.
            foreach (var connection in _connections.Values.OrderByDescending(x => x.IndexKey))
            {
                if (await connection.Listener.OnKeyDown(args, id))
                    break;
            }
        }
    }

    public class Connection
    {
        public Connection(IKeyListener listener, int indexKey)
        {
            IndexKey = indexKey;
            Listener = listener;
        }

        public int IndexKey { get; }
        public IKeyListener Listener { get; }
    }
}
