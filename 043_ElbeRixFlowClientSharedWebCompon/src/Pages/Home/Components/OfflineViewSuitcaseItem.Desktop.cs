/*
 * Renders one suitcase as a clickable list row, followed by a divider, and renders nothing at all
 * while `Suitcase` is null. Each row shows a 40-pixel icon and a title. Below the title it can
 * show a coloured description, an error text and an indeterminate progress bar; each of these
 * appears only when the suitcase reports it. The description is rebuilt on every render from the
 * current local time, the two injected string providers and the current thread culture. A click on
 * the row goes through `OpenSuitcase` to the parent's `OnClick` callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Framework.Util;
using System;
using System.Threading;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Home.Components
{
	public class OfflineViewSuitcaseItem : ComponentBase
	{
		protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
		{
			// Because of this null check, a missing suitcase renders no row and no divider.
			if (Suitcase != null)
			{
				__builder.OpenComponent<MudListItem<string>>(0);
				// The handler ignores the mouse arguments. It reads the `Suitcase` property when
				// the click happens, so it forwards whatever suitcase the row holds at that
				// moment.
				__builder.AddComponentParameter(1, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<MouseEventArgs>>(EventCallback.Factory.Create<MouseEventArgs>(this, delegate ()
				{
					OpenSuitcase(Suitcase);
				})));
				__builder.AddAttribute(2, "ChildContent", (RenderFragment)delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2)
				{
					__builder2.OpenElement(3, "div");
					__builder2.AddAttribute(4, "class", "offlineSuitcaseItemContainer");
					__builder2.OpenElement(5, "div");
					__builder2.AddAttribute(6, "class", "offlineSuitcaseItem");
					__builder2.OpenComponent<IconComponent>(7);
					__builder2.AddComponentParameter(8, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Suitcase.Icon()));
					__builder2.AddComponentParameter(9, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(40));
					__builder2.CloseComponent();
					__builder2.CloseElement();
					__builder2.AddMarkupContent(10, "\r\n            ");
					__builder2.OpenElement(11, "div");
					__builder2.AddAttribute(12, "class", "offlineSuitcaseItemTitleContainer");
					__builder2.OpenComponent<MudText>(13);
					__builder2.AddComponentParameter(14, "Class", "offlineSuitcaseItemTitle");
					__builder2.AddAttribute(15, "ChildContent", (RenderFragment)delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3)
					{
						__builder3.AddContent(16, Suitcase.Title());
					});
					__builder2.CloseComponent();
					string desc;
					// The description uses `DateTime.Now` at render time, so any time-based
					// wording only changes when the component renders again. When `TryGetValue`
					// yields nothing, the styled wrapper div is left out as well.
					if (Suitcase.GetDescriptionText(DateTime.Now, OfflineViewStrings, DateTimeStrings, Thread.CurrentThread.CurrentCulture).TryGetValue(out desc))
					{
						__builder2.OpenElement(17, "div");
						// The colour depends on the suitcase's status as well as its colour code,
						// so a failed suitcase turns its description red.
						__builder2.AddAttribute(18, "style", GetDescriptionTextStyle(Suitcase.GetDescriptionTextColor(), Suitcase.Status()));
						__builder2.OpenComponent<MudText>(19);
						__builder2.AddComponentParameter(20, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body1));
						__builder2.AddAttribute(21, "ChildContent", (RenderFragment)delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3)
						{
							__builder3.AddContent(22, desc);
						});
						__builder2.CloseComponent();
						__builder2.CloseElement();
					}
					string error;
					// The error text is shown independently of the description and gets no colour
					// style of its own. A row can show both.
					if (Suitcase.Error().TryGetValue(out error))
					{
						__builder2.OpenComponent<MudText>(23);
						__builder2.AddComponentParameter(24, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body1));
						__builder2.AddAttribute(25, "ChildContent", (RenderFragment)delegate (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3)
						{
							__builder3.AddContent(26, error);
						});
						__builder2.CloseComponent();
					}
					// The bar is indeterminate, so it shows only that a download is running, not
					// how far it has got.
					if (Suitcase.IsDownloading())
					{
						__builder2.OpenElement(27, "div");
						__builder2.AddAttribute(28, "class", "offlineDownloadProgressBar");
						__builder2.OpenComponent<MudProgressLinear>(29);
						__builder2.AddComponentParameter(30, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Size>(Size.Small));
						__builder2.AddComponentParameter(31, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Color>(Color.Primary));
						__builder2.AddComponentParameter(32, "Indeterminate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
						__builder2.CloseComponent();
						__builder2.CloseElement();
					}
					__builder2.CloseElement();
					__builder2.CloseElement();
				});
				__builder.CloseComponent();
				// The divider sits outside the list item, so it takes no part in the row's click
				// handling.
				__builder.AddMarkupContent(33, "\r\n    ");
				__builder.OpenComponent<MudDivider>(34);
				__builder.CloseComponent();
			}
		}

		[Parameter]
		[EditorRequired]
		public Suitcase Suitcase { get; set; }

		[Parameter]
		[EditorRequired]
		public EventCallback<Suitcase> OnClick { get; set; }

		/// <summary>
		/// A `Failed` status overrides the colour code, giving "color: red". Any other status
		/// converts the colour code with `ToWebColor`, so the result is "color: " followed by that
		/// web colour.
		/// </summary>
		private string GetDescriptionTextStyle(ColorCode color, SuitcaseStatus status)
		{
			return "color: " + ((status == SuitcaseStatus.Failed) ? "red" : ElbeRix.Flow.Client.SharedWebComponents.Misc.ColorExtensions.ToWebColor(color));
		}

		/// <summary>
		/// Hands the clicked suitcase to the parent through the `OnClick` parameter.
		/// </summary>
		private void OpenSuitcase(Suitcase suitcase)
		{
			OnClick.InvokeAsync(suitcase);
		}

		/// <summary>
		/// The injected string providers are passed to `GetDescriptionText`, together with the
		/// current culture, to build the localised description.
		/// </summary>
		[Inject]
		private IDateTimeStrings DateTimeStrings { get; set; }

		[Inject]
		private IOfflineViewStrings OfflineViewStrings { get; set; }
	}
}
