/*
 * Renders one user step's controls in a MudBlazor grid. With RenderAsDialog set, the controls sit
 * in a plain grid; otherwise they sit inside an elevated paper card, with a pin toggle button when
 * PinnedStepCommand is set. When the step is neither pinned nor alongside pinned steps, empty
 * spacer items are added on both sides. Re-rendering is gated by _shouldRender: parameter changes,
 * view-model property changes and mobile/desktop transitions set it, and each completed render
 * clears it. The ViewModel setter moves the PropertyChanged and OnFocusControl handlers to the new
 * model, and focus requests are forwarded to the captured UserStepControls. Dispose removes those
 * handlers together with the size subscription.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using MudBlazor.Utilities;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Framework.Util;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution
{
	public class UserStep : ComponentBase, IDisposable
	{
		private UserStepViewModel _viewModel;
		private UserStepControls _userStepControls;
		/// <summary>
		/// Backs IsChecked, which every render passes to UserStepControls as IsExpanded.
		/// </summary>
		private bool _isChecked = false;

		[Inject]
		private WindowSizeManagerService SizeManager { get; set; }

		[Inject]
		private IScrollManager ScrollManager { get; set; }

		[Parameter, EditorRequired]
		public ICommand PinnedStepCommand { get; set; }
		[Parameter]
		public int ColSpan { get; set; } = 8;
		[Parameter]
		public bool IsHalfScreen { get; set; }
		[Parameter]
		public int MobileColSpan { get; set; }
		[Parameter]
		public bool RenderAsDialog { get; set; }
		[Parameter]
		public bool IsPinned { get; set; }
		[Parameter]
		public bool DrawerEnabled { get; set; }
		[Parameter]
		public bool HasPinnedSteps { get; set; }
		[Parameter, EditorRequired]
		public EventCallback<bool> ScrollbarVisibility { get; set; }

		[Parameter]
		public UserStepViewModel ViewModel
		{
			get => _viewModel;
			set
			{
				// Assigning the same model again returns early, so handlers are never attached
				// twice.
				if (_viewModel == value) return;

				if (_viewModel != null)
				{
					_viewModel.PropertyChanged -= OnPropertyChanged;
					_viewModel.OnFocusControl -= OnFocusControlChange;
				}

				_viewModel = value;
				// Reads IsPinned and RenderAsDialog as they stand at assignment time. If those are
				// assigned later in the same parameter pass, the setter still sees their earlier
				// values. The scroll task is discarded and not awaited.
				if (!IsPinned && !RenderAsDialog)
				{
					_ = ScrollManager.ScrollToTopAsync("html", ScrollBehavior.Smooth);
				}

				// Resets the previously captured controls before the new model's rows are
				// rendered.
				_userStepControls?.ResetLoadedItems();

				if (_viewModel != null)
				{
					// Forces the next render so the new model's rows appear even though
					// ShouldRender is gated.
					_shouldRender = true;
					_viewModel.PropertyChanged += OnPropertyChanged;
					_viewModel.OnFocusControl += OnFocusControlChange;
				}
			}
		}

		/// <summary>
		/// Used both as the paper element's id and as UserStepContainerReference for the inline
		/// controls.
		/// </summary>
		private string _userStepInlineContainer = "userStepInlineContainer";

		/// <summary>
		/// Never changed in this class; when it is false, the inline fragment renders nothing
		/// inside the card.
		/// </summary>
		private bool _shouldExpandUserStep = true;
		/// <summary>
		/// Large-screen widths of the left and right spacer items. With the default ColSpan of 8,
		/// the columns are 2 + 8 + 2 = 12.
		/// </summary>
		private int _offsetSizeLeft = 2;
		private int _offsetSizeRight = 2;

		/// <summary>
		/// Picks one of two SVG icons according to IsHalfScreen.
		/// </summary>
		private string TogglePinnedStepsIcon =>
			(IsHalfScreen ?
			@"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M15.41 16.59L10.83 12l4.58-4.59L14 6l-6 6 6 6 1.41-1.41z""/>"

			: @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M8.59 16.59L13.17 12 8.59 7.41 10 6l6 6-6 6-1.41-1.41z""/>");

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			RenderFragment emptyPaper = paper =>
			{
				paper.OpenComponent<MudPaper>(0);
				paper.CloseComponent();
			};

			// Dialog variant: it has no pin button and passes no container reference.
			RenderFragment dialogControls = grid =>
			{
				grid.OpenComponent<UserStepControls>(0);
				grid.AddComponentParameter(1, "UserStepInstanceId", ViewModel.StepInstanceId);
				grid.AddComponentParameter(2, "Rows", ViewModel.Rows);
				grid.AddComponentParameter(3, "ScrollbarVisibility", ScrollbarVisibility);
				grid.AddComponentParameter(4, "ControlLayout", ViewModel.ControlLayout);
				grid.AddComponentParameter(5, "IsExpanded", IsChecked);
				// Keeps _userStepControls pointing at the rendered instance, which the focus
				// forwarding and the ViewModel setter's reset rely on.
				grid.AddComponentReferenceCapture(6, reference => _userStepControls = (UserStepControls)reference);
				grid.CloseComponent();
			};

			RenderFragment inlineControls = grid =>
			{
				if (!_shouldExpandUserStep)
				{
					return;
				}

				if (PinnedStepCommand != null)
				{
					grid.OpenComponent<MudIconButton>(0);
					grid.AddComponentParameter(1, "Icon", TogglePinnedStepsIcon);
					// The Execute method group becomes the click handler, so the MouseEventArgs
					// are passed as the command parameter.
					grid.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PinnedStepCommand.Execute));
					grid.AddComponentParameter(3, "Variant", Variant.Outlined);
					grid.AddComponentParameter(4, "Color", Color.Primary);
					grid.AddComponentParameter(5, "Size", Size.Large);
					grid.AddComponentParameter(6, "Class", "ma-2");
					grid.AddComponentParameter(7, "Style", "margin-left: auto !important;");
					grid.CloseComponent();
				}

				grid.OpenComponent<UserStepControls>(8);
				grid.AddComponentParameter(9, "UserStepInstanceId", ViewModel.StepInstanceId);
				grid.AddComponentParameter(10, "Rows", ViewModel.Rows);
				grid.AddComponentParameter(11, "ScrollbarVisibility", ScrollbarVisibility);
				grid.AddComponentParameter(12, "ControlLayout", ViewModel.ControlLayout);
				grid.AddComponentParameter(13, "IsExpanded", IsChecked);
				grid.AddComponentParameter(14, "UserStepContainerReference", _userStepInlineContainer);
				grid.AddComponentReferenceCapture(15, reference => _userStepControls = (UserStepControls)reference);
				grid.CloseComponent();
			};

			RenderFragment cardContent = content =>
			{
				content.OpenComponent<MudGrid>(0);
				content.AddComponentParameter(1, "Class", "userStepGridContainer");
				content.AddAttribute(2, "ChildContent", inlineControls);
				content.CloseComponent();
			};

			RenderFragment card = cardBuilder =>
			{
				cardBuilder.OpenComponent<MudCardContent>(0);
				cardBuilder.AddAttribute(1, "ChildContent", cardContent);
				cardBuilder.CloseComponent();
			};

			RenderFragment paperContent = paper =>
			{
				paper.OpenComponent<MudCard>(0);
				paper.AddComponentParameter(1, "Class", "userStepInnerContainerCard");
				paper.AddAttribute(2, "ChildContent", card);
				paper.CloseComponent();
			};

			RenderFragment stepContent = item =>
			{
				if (RenderAsDialog)
				{
					item.OpenComponent<MudGrid>(0);
					item.AddComponentParameter(1, "Class", "userStepGridContainer");
					item.AddAttribute(2, "ChildContent", dialogControls);
					item.CloseComponent();
				}
				else
				{
					item.OpenComponent<MudPaper>(3);
					item.AddComponentParameter(4, "Elevation", 3);
					item.AddComponentParameter(5, "Style", UserStepContainerStyle(IsPinned));
					item.AddComponentParameter(6, "Class", "userStepInnerContainer");
					item.AddComponentParameter(7, "id", _userStepInlineContainer);
					item.AddAttribute(8, "ChildContent", paperContent);
					item.CloseComponent();
				}

				// The right spacer pairs with the left spacer in gridContent; both appear only
				// when the step is unpinned and there are no pinned steps.
				if (!IsPinned && !HasPinnedSteps)
				{
					item.OpenComponent<MudItem>(9);
					item.AddComponentParameter(10, "xs", 0);
					item.AddComponentParameter(11, "sm", 0);
					item.AddComponentParameter(12, "lg", _offsetSizeRight);
					item.AddAttribute(13, "ChildContent", emptyPaper);
					item.CloseComponent();
				}
			};

			RenderFragment gridContent = grid =>
			{
				if (!IsPinned && !HasPinnedSteps)
				{
					grid.OpenComponent<MudItem>(0);
					grid.AddComponentParameter(1, "xs", 0);
					grid.AddComponentParameter(2, "sm", 0);
					grid.AddComponentParameter(3, "lg", _offsetSizeLeft);
					grid.AddAttribute(4, "ChildContent", emptyPaper);
					grid.CloseComponent();
				}

				grid.OpenComponent<MudItem>(5);
				grid.AddComponentParameter(6, "xs", 12);
				grid.AddComponentParameter(7, "sm", 12);
				grid.AddComponentParameter(8, "lg", ColSpan);
				grid.AddComponentParameter(9, "Style", UserStepStyle(IsPinned, HasPinnedSteps));
				grid.AddAttribute(10, "ChildContent", stepContent);
				grid.CloseComponent();
			};

			builder.OpenComponent<MudGrid>(0);
			builder.AddComponentParameter(1, "Spacing", 0);
			// This overload returns a CSS class name, while the overload taking a bool returns an
			// inline style for the paper.
			builder.AddComponentParameter(2, "Class", UserStepContainerStyle());
			builder.AddComponentParameter(3, "Justify", UserStepAlignment(IsPinned, HasPinnedSteps));
			builder.AddAttribute(4, "ChildContent", gridContent);
			builder.CloseComponent();
		}

		/// <summary>
		/// Compares three parameters before the base assigns them, and marks a render as needed
		/// only when a value actually changes. A change to any other parameter, apart from
		/// ViewModel, does not set the flag, so on its own it only shows once something else
		/// triggers a render.
		/// </summary>
		public override Task SetParametersAsync(ParameterView parameters)
		{
			foreach (var parameter in parameters)
			{
				switch (parameter.Name)
				{
					case "ColSpan":
						{
							var colSpan = (int)parameter.Value;
							if (ColSpan != colSpan)
							{
								ColSpan = colSpan;
								_shouldRender = true;
							}

							break;
						}

					case "MobileColSpan":
						{
							var mobileColSpan = (int)parameter.Value;
							if (MobileColSpan != mobileColSpan)
							{
								MobileColSpan = mobileColSpan;
								_shouldRender = true;
							}

							break;
						}

					case "IsHalfScreen":
						var isHalfScreen = (bool)parameter.Value;
						if (IsHalfScreen != isHalfScreen)
						{
							IsHalfScreen = isHalfScreen;
							_shouldRender = true;
						}

						break;
				}
			}

			// The base assigns every parameter, including these three again, and then requests a
			// render that ShouldRender decides.
			return base.SetParametersAsync(parameters);
		}

		private int GetControlSpan(int colSpan)
		{
			return colSpan;
		}

		private bool IsChecked
		{
			get => _isChecked;
			set
			{
				if (_isChecked == value) return;
				_isChecked = value;
				_shouldRender = true;
				// Calls StateHasChanged directly, so the setter must run on the renderer's
				// context.
				StateHasChanged();
			}
		}

		private bool _shouldRender = true;
		/// <summary>
		/// Blazor always performs the first render, so this flag only governs later renders.
		/// </summary>
		protected override bool ShouldRender()
		{
			return _shouldRender;
		}

		private Guid? _token;

		protected override void OnInitialized()
		{
			_token = SizeManager.Subscribe(OnSizeChange);
			base.OnInitialized();
		}

		private bool _isMobile = false;

		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			if (firstRender)
			{
				// Records the initial mobile state so that OnSizeChange reacts only to transitions
				// across the boundary.
				_isMobile = SizeManager.IsMobile;
			}

			// Cleared after every render, so later render requests are skipped until a change sets
			// the flag again.
			_shouldRender = false;
			await base.OnAfterRenderAsync(firstRender);
		}

		/// <summary>
		/// Reads the IsPinned property, not the isPinned argument. With no pinned steps the result
		/// is FlexStart; with pinned steps and this step unpinned it is Center; with this step
		/// pinned it is FlexStart.
		/// </summary>
		private Justify UserStepAlignment(bool isPinned, bool hasPinnedSteps)
		{
			if (!hasPinnedSteps)
			{
				return Justify.FlexStart;
			}

			if (!IsPinned & hasPinnedSteps)
			{
				return Justify.Center;
			}

			return Justify.FlexStart;
		}

		/// <summary>
		/// Re-renders only when the size crosses between mobile and non-mobile; the InvokeAsync
		/// task is not awaited.
		/// </summary>
		private void OnSizeChange(Breakpoint breakpoint)
		{
			if(SizeManager.IsMobile && !_isMobile)
			{
				_isMobile = true;
				_shouldRender = true;
				InvokeAsync(StateHasChanged);
			} else if(!SizeManager.IsMobile && _isMobile)
			{
				_isMobile = false;
				_shouldRender = true;
				InvokeAsync(StateHasChanged);
			}
		}

		/// <summary>
		/// Unpinned with pinned steps gives a minimum width of 70vw; every other combination gives
		/// no style.
		/// </summary>
		private string UserStepStyle(bool isPinned, bool hasPinnedSteps)
		{
			if (!IsPinned && !hasPinnedSteps)
			{
				return string.Empty;
			}
			if (!IsPinned)
			{
				return "min-width: 70vw;";
			}

			return string.Empty;
		}

		/// <summary>
		/// An async void handler that ignores both arguments. Any property change on the view model
		/// schedules a full re-render on the renderer's context.
		/// </summary>
		private async void OnPropertyChanged(object _, object e)
		{
			_shouldRender = true;
			await InvokeAsync(StateHasChanged);
		}

		private void OnFocusControlChange(object _, FocusControlEventArgs e)
		{
			_userStepControls?.FocusControl(e);
		}

		/// <summary>
		/// Detaches the view-model handlers and drops the size subscription, so neither source
		/// calls into the component after disposal.
		/// </summary>
		public void Dispose()
		{
			if (_viewModel != null)
			{
				_viewModel.PropertyChanged -= OnPropertyChanged;
				_viewModel.OnFocusControl -= OnFocusControlChange;
			}

			if (_token.HasValue)
			{
				SizeManager.Unsubscribe(_token.Value);
			}
		}

		private string UserStepContainerStyle()
		{
			if (!DrawerEnabled)
			{
				return "userStepContainer";
			}

			return "";
		}

		/// <summary>
		/// Pinned steps get no inline style; unpinned steps get a 10px right margin.
		/// </summary>
		private string UserStepContainerStyle(bool isPinned)
		{
			if (IsPinned)
			{
				return string.Empty;
			}

			return "margin-right: 10px";
		}
	}
}
