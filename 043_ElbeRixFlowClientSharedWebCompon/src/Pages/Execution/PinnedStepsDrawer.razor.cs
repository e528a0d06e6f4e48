/*
 * Renders a MudBlazor temporary drawer that holds the view model's current pinned step as a
 * dialog-style UserStep with a close button. When there is no current pinned step, or it is not
 * open, the render tree stays empty. OnInitialized subscribes to window size changes, and the
 * first render imports a JavaScript module; DisposeAsync releases both. On mobile sizes with an
 * open pinned step, OnSizeChange opens the drawer and calls the module's SetBodyCss with "hide".
 * Leaving mobile, or closing the drawer, calls it with "show".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Utilities;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.SharedWebComponents;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Framework.Util;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution
{
    public class PinnedStepsDrawer : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// SVG path markup passed as the close button's Icon parameter.
        /// </summary>
        private const string CloseIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\" opacity=\".87\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2zm4.3 14.3c-.39.39-1.02.39-1.41 0L12 13.41 9.11 16.3c-.39.39-1.02.39-1.41 0-.39-.39-.39-1.02 0-1.41L10.59 12 7.7 9.11c-.39-.39-.39-1.02 0-1.41.39-.39 1.02-.39 1.41 0L12 10.59l2.89-2.89c.39-.39 1.02-.39 1.41 0 .39.39.39 1.02 0 1.41L13.41 12l2.89 2.89c.38.38.38 1.02 0 1.41z\"/>";

        [Parameter]
        public ExecutionViewModel ViewModel { get; set; }

        [Inject]
        private WindowSizeManagerService SizeManager { get; set; }

		[Inject]
		private IJSRuntime Js { get; set; }

		/// <summary>
		/// Stays empty until the first render imports the module. Every script call checks it
		/// first, so a size change or a close that happens before the import simply skips the
		/// SetBodyCss call.
		/// </summary>
		private IMaybe<IJSObjectReference> _module = Actually.No< IJSObjectReference>();

		[Parameter, EditorRequired]
		public ICommand CloseCommand { get; set; }

		[Parameter, EditorRequired]
		public EventCallback<bool> ScrollbarVisibility { get; set; }

		/// <summary>
		/// Bound to the drawer's Open parameter. OnSizeChange sets it true on mobile sizes, and
		/// only the drawer's OpenChanged callback ever sets it back to false.
		/// </summary>
		private bool _isOpened = false;

		/// <summary>
		/// Null until OnInitialized subscribes; DisposeAsync unsubscribes only when it holds a
		/// value.
		/// </summary>
		private Guid? _token;

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Leaves the render tree empty, so neither the drawer nor its step exists while
			// nothing is pinned open.
			if (!ViewModel.CurrentPinnedStep.TryGetValue(out var step) || !step.IsOpen)
			{
				return;
			}

			RenderFragment drawerContent = content =>
			{
				content.OpenComponent<MudIconButton>(8);
				content.AddComponentParameter(9, "Icon", CloseIcon);
				content.AddComponentParameter(10, "Edge", Edge.Start);
				content.AddComponentParameter(11, "Style", "margin-left: auto");
				// Routes the click through CloseDrawer, so the body CSS is restored before
				// CloseCommand runs.
				content.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDrawer));
				content.CloseComponent();

				content.OpenElement(14, "div");
				content.AddAttribute(15, "class", "pinnedStepsDrawerUserStep");
				content.OpenComponent<UserStep>(16);
				content.AddComponentParameter(17, "ColSpan", 12);
				content.AddComponentParameter(18, "MobileColSpan", 12);
				content.AddComponentParameter(19, "ViewModel", step.Contents);
				content.AddComponentParameter(20, "RenderAsDialog", true);
				content.AddComponentParameter(21, "DrawerEnabled", true);
				content.AddComponentParameter(22, "ScrollbarVisibility", ScrollbarVisibility);
				content.CloseComponent();
				content.CloseElement();
			};

			builder.OpenComponent<MudDrawer>(0);
			builder.AddComponentParameter(1, "Overlay", false);
			builder.AddComponentParameter(2, "Elevation", 0);
			builder.AddComponentParameter(3, "Variant", DrawerVariant.Temporary);
			builder.AddComponentParameter(4, "Class", "pinnedStepsDrawer");
			builder.AddComponentParameter(5, "Open", _isOpened);
			// Keeps _isOpened in step when the drawer changes its own open state, so the next
			// render does not push back a stale value.
			builder.AddComponentParameter(6, "OpenChanged", EventCallback.Factory.Create<bool>(this, value => { _isOpened = value; }));
			builder.AddAttribute(7, "ChildContent", drawerContent);
			builder.CloseComponent();
		}

		protected override void OnInitialized()
		{
			_token = SizeManager.Subscribe(OnSizeChange);
			base.OnInitialized();
		}

		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			if (firstRender)
			{
				// Imported only after the first render, because JS interop is only usable once the
				// component has rendered.
				_module = await Js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/ShowBodyScroll.js");
			}

			await base.OnAfterRenderAsync(firstRender);
		}

		/// <summary>
		/// An async void event handler, so its exceptions never reach SizeManager. On mobile with
		/// an open step but no module loaded yet, neither inner branch runs and only the final
		/// re-render happens. On a non-mobile size, _isOpened is left unchanged.
		/// </summary>
		private async void OnSizeChange(Breakpoint breakpoint)
		{
			if (SizeManager.IsMobile)
			{
				if (ViewModel.CurrentPinnedStep.TryGetValue(out var step) && step.IsOpen && _module.TryGetValue(out var js))
				{
					_isOpened = true;
					await js.InvokeAsync<bool>("SetBodyCss", "webClientBody", "hide");
					await InvokeAsync(StateHasChanged);
				}
				else if (!ViewModel.CurrentPinnedStep.TryGetValue(out step) || !step.IsOpen)
				{
					// With nothing pinned open, the flag is still set, but BuildRenderTree returns
					// early, so no drawer appears until a step is open.
					_isOpened = true;
					await InvokeAsync(StateHasChanged);
				}
			}
			else
			{
				if (_module.TryGetValue(out var js))
				{
					await js.InvokeAsync<bool>("SetBodyCss", "webClientBody", "show");
				}
			}

			// InvokeAsync runs StateHasChanged on the renderer's context, since this callback may
			// arrive from outside it.
			await InvokeAsync(StateHasChanged);
		}

		private async Task CloseDrawer()
		{
			if (_module.TryGetValue(out var js))
			{
				await js.InvokeAsync<bool>("SetBodyCss", "webClientBody", "show");
			}

			CloseCommand.Execute(null);
		}

		/// <summary>
		/// Disposes the module reference and resets it to empty before dropping the size
		/// subscription.
		/// </summary>
		public async ValueTask DisposeAsync()
		{
			if (_module.TryGetValue(out var js))
			{
				await js.DisposeAsync();
				_module = Actually.No<IJSObjectReference>();
			}

			if (_token.HasValue)
			{
				SizeManager.Unsubscribe(_token.Value);
			}
		}
	}
}
