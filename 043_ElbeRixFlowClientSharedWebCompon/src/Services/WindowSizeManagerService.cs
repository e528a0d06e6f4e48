using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;
using static ElbeRix.Framework.Util.Actually;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services
{
    /// <summary>
    /// Tracks the browser width through a JS module and maps it to a MudBlazor breakpoint, telling
    /// subscribers only when the tier changes.
    /// </summary>
    public class WindowSizeManagerService : IAsyncDisposable
    {
        /// <summary>
        /// Xxl is listed but never chosen by GetBreakpointOfSize, so widths of 2560 and above still
        /// report Xl.
        /// </summary>
        private static readonly Dictionary<Breakpoint, int> DefaultBreakpointDefinitions = new()
        {
            { Breakpoint.Xxl, 2560 },
            { Breakpoint.Xl, 1920 },
            { Breakpoint.Lg, 1280 },
            { Breakpoint.Md, 960 },
            { Breakpoint.Sm, 600 },
            { Breakpoint.Xs, 0 }
        };

        private readonly IJSRuntime _js;
        private IMaybe<IJSObjectReference> _module = No<IJSObjectReference>();
        private IMaybe<DotNetObjectReference<WindowSizeManagerService>> _currentServiceReference = No<DotNetObjectReference<WindowSizeManagerService>>();
        private IMaybe<IJSObjectReference> _instance = No<IJSObjectReference>();
        private readonly IDictionary<Guid, Action<Breakpoint>> _breakpoints = new Dictionary<Guid, Action<Breakpoint>>();

        public Breakpoint CurrentBreakpoint { get; private set; } = Breakpoint.None;

        public WindowSizeManagerService(IJSRuntime js)
        {
            _js = js;
        }

        public int LatestBrowserWidth { get; private set; } = 0;

        // note: there is no 'XXS' breakpoint. Also, Breakpoint.Xs is a range not a single size.
        public bool IsMobile => CurrentBreakpoint == Breakpoint.Xs;


        public async ValueTask Initialize()
        {
            // Makes Initialize idempotent, so a second call does not import the module or create
            // another object reference.
            if (_module.IsSome()) return;

            _module = await _js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/WindowSizeManager.js");

            // The JS side keeps this reference to call WindowSize back, and it stays alive until
            // DisposeAsync releases it.
            var currentServiceReference = DotNetObjectReference.Create(this);
            _currentServiceReference = currentServiceReference.ToSome();

            if (_module.TryGetValue(out var initializedModule))
            {
                var instanceRef = await initializedModule.InvokeAsync<IJSObjectReference>("initialize", currentServiceReference);
                _instance = instanceRef.ToSome();

                var size = await instanceRef.InvokeAsync<int>("size");

                // Reports the starting width through the same path as later resizes, so
                // subscribers hear about the first tier.
                WindowSize(size);
            }
        }

        [JSInvokable()]
        public void WindowSize(int width)
        {
            var breakpoint = GetBreakpointOfSize(width);

            // Widths within the same tier are dropped, so LatestBrowserWidth only changes when the
            // breakpoint changes.
            if (CurrentBreakpoint == breakpoint) return;

            LatestBrowserWidth = width;
            CurrentBreakpoint = breakpoint;

            // Copies the handlers first, so a handler that subscribes or unsubscribes does not
            // change the collection while it is being walked.
            var actions = _breakpoints.Values.ToList();
            actions.ForEach(action => action(breakpoint));
        }

        private static Breakpoint GetBreakpointOfSize(int width)
        {
            // Checks run from widest to narrowest, and each bound is inclusive. For example, 960
            // gives Md, 959 gives Sm, and anything below 600, including negatives, gives Xs.
            return (
                width >= DefaultBreakpointDefinitions[Breakpoint.Xl] ? Breakpoint.Xl :
                width >= DefaultBreakpointDefinitions[Breakpoint.Lg] ? Breakpoint.Lg :
                width >= DefaultBreakpointDefinitions[Breakpoint.Md] ? Breakpoint.Md :
                width >= DefaultBreakpointDefinitions[Breakpoint.Sm] ? Breakpoint.Sm :
                Breakpoint.Xs);
        }


        /// <summary>
        /// Subscribes to responsive changes on the device. Useful for applying css-classes to components when the display window is changed. (mobile, tablet, desktop ...)
        /// </summary>
        /// <param name="action">Method (you can use a Lambda expression (e.g. x => x + 1) for this) which should be applied to component when the display window is changed.</param>
        /// <returns>Returns a unique token as the subscriptionId when the Responsive Menu options have changed.</returns>
        public Guid Subscribe(Action<Breakpoint> action)
        {
            var token = Guid.NewGuid();
            // Dictionary.Add would throw on a duplicate key, but each token is a fresh Guid.
            _breakpoints.Add(token, action);

            return token;
        }

        /// <summary>
        /// Unsubscribe the subscriber tokenized by subscriberToken.
        /// </summary>
        /// <param name="token">Unique Token, is provided by the Subscribe method</param>
        public void Unsubscribe(Guid token)
        {
            if (_breakpoints.ContainsKey(token))
            {
                _breakpoints.Remove(token);
            }
        }

        /// <summary>
        /// Releases the JS instance first, then the .NET reference it calls back through, then the
        /// module. Each one is reset, so a repeated dispose does nothing.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            if (_instance.TryGetValue(out var instance))
            {
                await instance.DisposeAsync();
                _instance = No<IJSObjectReference>();
            }

            if (_currentServiceReference.TryGetValue(out var reference))
            {
                reference.Dispose();
                _currentServiceReference = No<DotNetObjectReference<WindowSizeManagerService>>();
            }

            if (_module.TryGetValue(out var module))
            {
                await module.DisposeAsync();
                _module = No<IJSObjectReference>();
            }

        }
    }
}
