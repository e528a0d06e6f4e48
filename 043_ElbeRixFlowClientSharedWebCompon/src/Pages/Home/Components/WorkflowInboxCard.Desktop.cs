/*
 * Renders a workflow inbox card with several parts: a count chip, a coloured tile holding a
 * focusable button and a 64-pixel icon, a title and an optional description. Focus is tracked
 * through the injected `IHomeViewCardFocusState`, which is shared between cards. When the tile's
 * button gains focus, the card gives its `OnClick` to that state and switches to focused styling.
 * On blur it clears the registration and drops back to unfocused styling. After every render the
 * card compares its `WorkflowCardId` with the state's focused card id. If they match, it moves
 * keyboard focus to its button once, using the button reference captured during rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Home.Components
{
    public class WorkflowInboxCard : ComponentBase
    {
        [Parameter] public string Icon { get; set; } = string.Empty;
        [Parameter] public string Color { get; set; } = string.Empty;
        [Parameter] public string Title { get; set; } = string.Empty;
        [Parameter] public string Description { get; set; } = string.Empty;
        /// <summary>
        /// The action runs when the card item is clicked. It is also handed to the shared focus
        /// state while the card's button has focus.
        /// </summary>
        [Parameter] public Action? OnClick { get; set; }
        [Parameter] public int Amount { get; set; }
        /// <summary>
        /// This id serves two purposes: it is the button's `id` attribute, and it is the value
        /// compared with the shared focused card id after each render.
        /// </summary>
        [Parameter] public int WorkflowCardId { get; set; }

        [Inject] private IHomeViewCardFocusState CardFocusState { get; set; }
        [Inject] private IIconSvgHelper _iconSvgHelper { get; set; }

        /// <summary>
        /// Filled in by the reference capture during rendering and null before the first render.
        /// `FocusContextualMenu` skips focusing while it is null.
        /// </summary>
        private MudButton? _inboxAmount;
        /// <summary>
        /// Set by the focus and blur handlers. It drives all three style methods, so the outer
        /// frame, the inner border and the chip class change together.
        /// </summary>
        private bool _isWorkflowCardFocused;
        /// <summary>
        /// Read from the shared state on every access, so each render compares against the current
        /// value.
        /// </summary>
        private int FocusedElement => CardFocusState.GetFocusedCardId();
        /// <summary>
        /// Makes sure focus is moved only once per period in which this card is the focused one. It
        /// is reset whenever the ids stop matching.
        /// </summary>
        private bool _hasFocused;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MudItem>(0);
            __builder.AddComponentParameter(1, "Class", "workflowCardInbox card card-5 stacked--up-left");
            // When unfocused, the outer item shows a grey 2px padded frame. When focused, that
            // frame is removed and the inner container's blue 2px border takes its place.
            __builder.AddComponentParameter(2, "Style", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(WorkflowCardStyleOutline()));
            // A click anywhere on the card item invokes `OnClick`, not only a click on the inner
            // button.
            __builder.AddComponentParameter(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            __builder.AddAttribute(4, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenElement(5, "div");
                __builder2.AddAttribute(6, "class", "workflowCardInboxContainer");
                __builder2.AddAttribute(7, "style", WorkflowCardStyle());
                __builder2.OpenComponent<MudChip<int>>(8);
                __builder2.AddComponentParameter(9, "Class", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(WorkflowCardAmountStyle()));
                __builder2.AddComponentParameter(10, "Ripple", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool?>(true));
                // A tabindex of -1 keeps the chip out of keyboard tab order, so tabbing lands on
                // the tile's button instead.
                __builder2.AddComponentParameter(11, "tabindex", "-1");
                __builder2.AddAttribute(12, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.AddContent(13, Amount);
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(14, "\r\n        ");
                __builder2.OpenComponent<MudCard>(15);
                __builder2.AddComponentParameter(16, "Outlined", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder2.AddComponentParameter(17, "Square", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder2.AddComponentParameter(18, "Style", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(GetCardStyle(Color)));
                __builder2.AddComponentParameter(19, "Class", "workflowCardItemImage");
                __builder2.AddAttribute(20, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<MudButton>(21);
                    __builder3.AddComponentParameter(22, "id", WorkflowCardId);
                    // The focus and blur handlers are created with this component as the receiver.
                    // When they complete, the card re-renders and picks up the new style values.
                    __builder3.AddComponentParameter(23, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, OnContextMenuFocus));
                    __builder3.AddComponentParameter(24, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, OnContextMenuBlur));
                    __builder3.AddComponentParameter(25, "Class", "inboxCardButton");
                    __builder3.AddComponentParameter(26, "Ripple", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                    __builder3.AddComponentParameter(27, "DropShadow", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                    // Stores the button instance so that `OnAfterRenderAsync` can call
                    // `FocusAsync` on it.
                    __builder3.AddComponentReferenceCapture(28, value => _inboxAmount = (MudButton)value);
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(29, "\r\n            ");
                    __builder3.OpenElement(30, "div");
                    __builder3.AddAttribute(31, "class", "workflowCardItemIconContainer");
                    __builder3.OpenComponent<IconComponent>(32);
                    __builder3.AddComponentParameter(33, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Icon));
                    __builder3.AddComponentParameter(34, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Color));
                    __builder3.AddComponentParameter(35, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(64));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(36, "\r\n        ");
                __builder2.OpenElement(37, "div");
                __builder2.AddAttribute(38, "class", "workflowCardItemTextContainer");
                __builder2.OpenComponent<MudText>(39);
                __builder2.AddComponentParameter(40, "Class", "workflowCardTitle");
                __builder2.AddComponentParameter(41, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body1));
                __builder2.AddAttribute(42, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.AddContent(43, Title);
                }));
                __builder2.CloseComponent();
                // A description that is empty or only whitespace produces no text element at all.
                if (!string.IsNullOrWhiteSpace(Description))
                {
                    __builder2.OpenComponent<MudText>(44);
                    __builder2.AddComponentParameter(45, "Class", "workflowCardDescription");
                    __builder2.AddComponentParameter(46, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body2));
                    __builder2.AddAttribute(47, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.AddContent(48, Description);
                    }));
                    __builder2.CloseComponent();
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }

        /// <summary>
        /// Runs after every render, not only the first one. For example, if the shared state
        /// reports id 3, the card with id 3 focuses its button, while a card with id 5 resets
        /// `_hasFocused`. That reset lets card 5 grab focus again later, once its id becomes the
        /// focused one.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (WorkflowCardId == FocusedElement)
                await FocusContextualMenu();
            else
                _hasFocused = false;

            await base.OnAfterRenderAsync(firstRender);
        }

        public void OnContextMenuFocus()
        {
            // Registering `OnClick` with the shared state happens before the focused flag is set.
            // Both take effect in the same handler, before the card re-renders.
            CardFocusState.ChangeOnClick(OnClick);
            _isWorkflowCardFocused = true;
        }

        public void OnContextMenuBlur()
        {
            // Blur registers null with the shared state and returns the card to its unfocused
            // styles.
            CardFocusState.ChangeOnClick(null);
            _isWorkflowCardFocused = false;
        }

        private async Task FocusContextualMenu()
        {
            // Stops here if focus was already moved for the current match, or if the button has
            // not been captured yet.
            if (_hasFocused || _inboxAmount is null)
                return;

            // The flag is set before awaiting `FocusAsync`. A render that happens during the await
            // therefore cannot start a second focus call.
            _hasFocused = true;
            await _inboxAmount.FocusAsync();
        }

        /// <summary>
        /// The colour is inserted as given, so the empty default produces "background-color: ;".
        /// </summary>
        private string GetCardStyle(string color) =>
            $"background-color: {color};";

        /// <summary>
        /// Chooses between the focused and unfocused CSS class for the count chip.
        /// </summary>
        private string WorkflowCardAmountStyle() =>
            _isWorkflowCardFocused
                ? "workflowCardInboxAmountDesktopFocus"
                : "workflowCardInboxAmountDesktop";

        /// <summary>
        /// The blue border is drawn only in the focused state; otherwise the container has no
        /// inline style.
        /// </summary>
        private string WorkflowCardStyle() =>
            _isWorkflowCardFocused
                ? "border: 2px #007FC1 solid; border-radius: 6px; transition: 0;"
                : string.Empty;

        /// <summary>
        /// This is the inverse of `WorkflowCardStyle`: the grey frame appears only while the card
        /// is unfocused.
        /// </summary>
        private string WorkflowCardStyleOutline() =>
            _isWorkflowCardFocused
                ? string.Empty
                : "display: flex; padding: 2px; background-color: #F3F3F3;";
    }
}
