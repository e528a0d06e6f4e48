/*
 * Root Blazor component that ties the UI to injected services. At initialization it subscribes so
 * that any state change in the update service re-renders the component. After the first render it
 * gives its InvokeAsync dispatcher and the JS runtime to shared holders and runs view-injector
 * setup. After every render it checks for an available update and shows a persistent snackbar
 * whose button starts the update, at most once per component instance.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Flow.Client.SharedWebComponents.Layouts;
using ElbeRix.Flow.Client.SharedWebComponents.Pages;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Home;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Login;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Unconnected;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
namespace Elberix.Flow.Client.Web.Forms;

public partial class App
{
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private UpdateService UpdateService { get; set; }
    [Inject] private InvokeAsyncDispatcher InvokeDispatcher { get; set; }
    [Inject] private INavigationManager NavigationManager { get; set; }
    [Inject] private IViewInjector ViewInjector { get; set; }
    [Inject] private IServiceProvider Provider { get; set; }
    [Inject] private JSRuntimeResolver JsRuntimeResolver { get; set; }
    [Inject] private IJSRuntime JsRuntime { get; set; }
    private bool _isShowingUpdateIsAvailable = false;
    private readonly IMaybe<string> _updateMessage = "Downloading Update...".ToSome();

    protected override void OnInitialized() {
        base.OnInitialized();
        // InvokeAsync routes StateHasChanged through the component's dispatcher, so the event can
        // be raised from any thread without touching the renderer directly.
        UpdateService.UpdateServiceStateChanged += (_, _) => InvokeAsync(StateHasChanged);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender) {
        if (firstRender) {
            // Done only on the first render so that later renders don't register the dispatcher
            // and runtime again.
            InvokeDispatcher.SetDispatcher(InvokeAsync);
            JsRuntimeResolver.SetJsRuntime(this.JsRuntime);
            // Setup runs only when the injected view injector is the concrete
            // SpecialViewInjectorManager. The extra StateHasChanged re-renders so that whatever
            // the setup produced is shown.
            if (ViewInjector is SpecialViewInjectorManager injectorManager) {
                await injectorManager.Setup(Provider);
                StateHasChanged();
            }
        }

        // The flag keeps the snackbar from being added again on each later render while an update
        // stays available.
        if (_isShowingUpdateIsAvailable == false && UpdateService.UpdateIsAvailable) {
            _isShowingUpdateIsAvailable = true;

            Snackbar.Configuration.PositionClass = "mud-snackbar-location-bottom-right";
            Snackbar.Add("A new version of the application is available. Click update to download the new version of the application.", Severity.Normal, config =>
            {
                config.Action = "UPDATE";
                // RequireInteraction keeps the snackbar open until the user acts, instead of
                // letting it time out.
                config.RequireInteraction = true;
                config.ActionColor = MudBlazor.Color.Primary;
                config.Onclick = async _ =>
                {
                    await UpdateService.Update();
                };
            });
        }

        await base.OnAfterRenderAsync(firstRender);
    }
}
