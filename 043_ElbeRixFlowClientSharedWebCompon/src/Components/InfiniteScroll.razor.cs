/*
 * Renders a list that asks ItemsProvider for more items when a marker div after the last item
 * comes into view, using a script-side observer. After the first render it imports the script
 * module, creates a .NET reference, and asks the module to initialize an observer on the marker,
 * keeping it only if it reports success. The script calls LoadMoreItems, which refuses overlapping
 * loads, shows LoadingTemplate, replaces the whole item list with the provider's result and tells
 * the observer about the new items. ReInitialize rebuilds the observer. The marker is hidden once
 * all TotalItems are loaded, and disposal releases the token source, the observer, the module and
 * the .NET reference.
 */
using System.Numerics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;


namespace ElbeRix.Flow.Client.SharedWebComponents.Components
{
    public partial class InfiniteScroll<T> : ComponentBase, IAsyncDisposable
    {
        [Parameter] public ItemsProviderRequestDelegate<T>? ItemsProvider { get; set; }

        [Parameter] public RenderFragment<T>? ItemTemplate { get; set; }

        [Parameter] public RenderFragment? EmptyTemplate { get; set; }

        [Parameter] public RenderFragment? LoadingTemplate { get; set; }
        
        /// <summary>
        /// Zero is treated as unknown: the marker is hidden only when a nonzero total equals the
        /// number of loaded items.
        /// </summary>
        [Parameter] public int TotalItems { get; set; } 
        
        /// <summary>
        /// Replaced, not appended, on each load, so whatever the provider returns is the entire
        /// list shown.
        /// </summary>
        private IEnumerable<T> _items = new List<T>();
        private ElementReference _lastItemIndicator;
        private DotNetObjectReference<InfiniteScroll<T>>? _currentComponentReference;
        
        /// <summary>
        /// Null when no observer exists, when initialize reported failure, or after
        /// StopIntersectionObserver.
        /// </summary>
        private IJSObjectReference? _instance;
        private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();
        /// <summary>
        /// Guards LoadMoreItems against re-entry and decides whether LoadingTemplate is rendered.
        /// </summary>
        private bool _loading = false;

        [Inject] private IJSRuntime Js { get; set; } = null!;
        
        private CancellationTokenSource? _loadItemsCts;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // render items
            if (ItemTemplate != null)
            {
                foreach (var item in _items)
                {
                    __builder.AddContent(0, ItemTemplate(item));
                }
            }

            // The list can be empty during the first load, so EmptyTemplate and LoadingTemplate
            // may render together.
            if (EmptyTemplate != null && !_items.Any())
            {
                __builder.AddContent(1, EmptyTemplate);
            }

            // render placeholder items if loading
            if (_loading)
            {
                __builder.AddContent(2, LoadingTemplate);
            }

            // render last item indicator
            __builder.OpenElement(3, "div");
            // The observer watches this element, so it must stay after all items; LastItemStyle
            // decides whether it is visible.
            __builder.AddAttribute(4, "style", LastItemStyle);
            __builder.AddElementReferenceCapture(5, __value => _lastItemIndicator = __value);
            __builder.CloseElement();
        }

        [JSInvokable]
        public async Task LoadMoreItems()
        {
            // A call arriving while a load is running returns at once instead of starting a second
            // request.
            if (_loading)
            {
                return;
            }

            if (ItemsProvider == null)
            {
                return;
            }

            _loading = true;
            try
            {
                // Created on the first load and reused for every later request.
                _loadItemsCts ??= new CancellationTokenSource();

                // Renders LoadingTemplate before the provider is awaited.
                StateHasChanged();

                try
                {
                    // Ask the context provider for more items
                    var response = await ItemsProvider(
                        new InfiniteScrollingItemsProviderRequest(_loadItemsCts.Token));
                    // Replace the backing collection with these items
                    if (response.TryGetValue(out var respValue))
                    {
                        _items = respValue;
                        if (_instance != null )
                            // (Re-)initialise the IntersectionObserver now that there are refreshed items
                            // (which might include a new element reference for the final item)
                            await _instance.InvokeVoidAsync("onNewItems");
                    }
                }
                catch (OperationCanceledException oce) when (oce.CancellationToken == _loadItemsCts.Token)
                {
                    // No problem, the component has been disposed - the exception can be safely swallowed.
                }
            }
            finally
            {
                // Reset in finally so a provider that throws does not block every later load.
                _loading = false;
            }

            // Rerenders with the new items and without LoadingTemplate; it is not reached if the
            // provider's exception propagates.
            StateHasChanged();
        }

        public async Task ReInitialize()
        {
            // The old observer is torn down before a new one is made, so only one ever watches the
            // marker.
            await StopIntersectionObserver();
            await CreateObserverInstance();
        }

        private async Task StopIntersectionObserver()
        {
            if (_instance != null)
            {
                // The script object is told to stop first, then the JS reference itself is
                // released.
                await _instance.InvokeVoidAsync("dispose");
            }
                

            if (_instance != null)
                await _instance.DisposeAsync();
            _instance = null;
        }

        private async Task CreateObserverInstance()
        {
            if (_module.TryGetValue(out var moduleRef))
            {
                var response = await moduleRef.InvokeAsync<IJSObjectReference>("initialize", _lastItemIndicator,
                    _currentComponentReference);

                // When setup fails, _instance stays null, so LoadMoreItems and
                // StopIntersectionObserver skip the observer.
                var isSuccessful = await response.InvokeAsync<bool>("isSuccessful");

                _instance = isSuccessful ? response : null;
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                _module = await Js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/InfiniteScroll.js");
                // Must exist before CreateObserverInstance, which passes it to initialize so the
                // script can call LoadMoreItems.
                _currentComponentReference = DotNetObjectReference.Create(this);
                // loading the observer
                await CreateObserverInstance();
            }
        }

        public async ValueTask DisposeAsync()
        {
            _loadItemsCts?.Dispose();
            _loadItemsCts = null;

            await StopIntersectionObserver();
            if (_module.TryGetValue(out var module))
            {
                await module.DisposeAsync();
                _module = Actually.No<IJSObjectReference>();
            }

            _currentComponentReference?.Dispose();
            _currentComponentReference = null;
        }

        /// <summary>
        /// Example: TotalItems 20 with 20 loaded items gives "display: none"; with TotalItems 0 the
        /// 8px marker always shows.
        /// </summary>
        private string LastItemStyle => TotalItems != 0 && TotalItems == _items.Count() ? "display: none" :"height:8px; width: 100%;" ;
    }
}
