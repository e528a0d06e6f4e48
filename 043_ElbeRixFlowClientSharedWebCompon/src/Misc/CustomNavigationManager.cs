/*
 * Wraps Blazor's NavigationManager so the app can navigate, go back and open tabs. The constructor
 * subscribes to LocationChanged, and that handler is the only place that writes history: every
 * location change appends its URL to _stack and clears the skip flag. Navigate and Backwards set
 * the flag just before they navigate, so SkipNextTransitionCheck reports true only until the
 * resulting location change arrives.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public class CustomNavigationManager : INavigationManager
    {
        private readonly NavigationManager _navigationManager;
        private readonly IJSRuntime _jsRuntime;
        /// <summary>
        /// True from a programmatic navigation until the next LocationChanged event clears it.
        /// </summary>
        private bool _ignoreNextTransitionCheck;

        public CustomNavigationManager(NavigationManager navigationManager, IJSRuntime jsRuntime)
        {
            _navigationManager = navigationManager;
            _jsRuntime = jsRuntime;
            _navigationManager.LocationChanged += (_, args) =>
            {
                HasNavigatedOnce = true;
                // Each change is appended, including those that Backwards itself triggers, so the
                // stack always ends with the current location.
                _stack.Add(args.Location);

                ResetSkip();
            };
        }

        private readonly List<string> _stack = new();

        public bool HasNavigatedOnce { get; private set; }

        public void Navigate(string path)
        {
            // BaseUri ends with a slash, so "/login" and "login" both resolve to BaseUri + "login"
            // and never to a double slash.
            if (path.StartsWith("/"))
            {
                path = path.Substring(1);
            }

            _ignoreNextTransitionCheck = true;
            _navigationManager.NavigateTo(_navigationManager.BaseUri + path, false, false);
        }

        public async Task OpenNewTab(string url)
        {
            await _jsRuntime.InvokeVoidAsync("openLink", url);
        }

        public void Backwards()
        {
            if (_stack.Count > 1)
            {
                // Example: stack [A, B, C] gives target B. Both C and B are removed, leaving [A],
                // and the LocationChanged event for B appends it again, giving [A, B].
                var target = _stack[^2];
                _stack.RemoveAt(_stack.Count - 1);
                _stack.RemoveAt(_stack.Count - 1);
                _ignoreNextTransitionCheck = true;
                _navigationManager.NavigateTo(target);
            }
            else
            {
                // With one entry or none, it falls back to the app root and leaves the stack as it
                // is.
                _ignoreNextTransitionCheck = true;
                _navigationManager.NavigateTo(_navigationManager.BaseUri);
            }
        }

        public void ResetHistory()
        {
            _stack.Clear();
        }

        public bool SkipNextTransitionCheck()
        {
            return _ignoreNextTransitionCheck;
        }

        private void ResetSkip()
        {
            _ignoreNextTransitionCheck = false;
        }
    }
}
