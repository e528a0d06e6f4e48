/*
 * Shows the execution's pinned steps as a row of round, color-coded icon buttons, rendered twice:
 * once in a mobile container and once in a desktop container. Clicking a button executes that
 * step's ClickCommand and then calls a JavaScript module to set a show or hide CSS state on the
 * page body. The step that the view model reports as current and open is shown beside the buttons,
 * in a PinnedStepsDrawer on mobile and in a UserStep on desktop. The module is imported after the
 * first render, and clicks before that import finishes do nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.Windows.Input;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Services;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution;

public class PinnedSteps : ComponentBase
{
    [Inject] private IJSRuntime? Js { get; set; }
    [Inject] private IIconSvgHelper? IconSvgHelper { get; set; }
    [Inject] private IColorMixer? ColorMixer { get; set; }
    [Inject] private IDialogService? DialogService { get; set; }
    
    [Parameter] public ExecutionViewModel? ViewModel { get; set; }
    [Parameter, EditorRequired] public EventCallback<bool> ScrollbarVisibility { get; set; }

    /// <summary>
    /// Starts empty and is filled in by OnAfterRenderAsync, and OpenPinnedStep checks it before
    /// doing anything.
    /// </summary>
    private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();
    
    /// <summary>
    /// This is the desktop column span: 12 while a pinned step is open, giving its contents room
    /// beside the buttons, and 1 otherwise, which leaves only the button strip. The wrapper's width
    /// transition animates the change.
    /// </summary>
    private int PinnedContainerWidth => 
        ViewModel!.CurrentPinnedStep.TryGetValue(out var currentStep) && currentStep.IsOpen ? 12 : 1;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "pinnedStepMobileView");
        __builder.OpenComponent<MudItem>(2);
        __builder.AddComponentParameter(3, "xs", 12);
        __builder.AddComponentParameter(4, "Class", "pinnedStepsContainerMobile");
        __builder.AddAttribute(5, "ChildContent", (RenderFragment)(mobileBuilder =>
        {
            mobileBuilder.OpenElement(6, "div");
            mobileBuilder.AddAttribute(7, "class", "pinnedStepsButtonContainerMobile");
            mobileBuilder.OpenElement(8, "div");
            mobileBuilder.AddAttribute(9, "style", "display: inline-block; float: none;");
            // Each iteration gets its own pinnedStep variable, so every button's OnClick lambda
            // and style refer to their own step.
            foreach (var pinnedStep in ViewModel!.PinnedSteps)
            {
                mobileBuilder.OpenComponent<MudButton>(10);
                mobileBuilder.AddComponentParameter(11, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenPinnedStep(pinnedStep.ClickCommand, true)));
                mobileBuilder.AddComponentParameter(12, "Style", "border-radius:50%; min-width: 0; padding: 8px !important;");
                mobileBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.OpenElement(14, "div");
                    buttonBuilder.AddAttribute(15, "class", "pinnedIconContainer");
                    // The style depends on which step is current, so every button's look is
                    // recomputed on each render.
                    buttonBuilder.AddAttribute(16, "style", PinnedButtonStyle(pinnedStep));
                    buttonBuilder.OpenComponent<IconComponent>(17);
                    buttonBuilder.AddComponentParameter(18, "Icon", pinnedStep.Icon);
                    buttonBuilder.AddComponentParameter(19, "Color", pinnedStep.Color.ToWebColor());
                    // Mobile buttons use icon size 32, and the desktop row below uses 48.
                    buttonBuilder.AddComponentParameter(20, "Size", 32);
                    buttonBuilder.CloseComponent();
                    buttonBuilder.CloseElement();
                }));
                // Keying by the step object lets Blazor match buttons to steps across renders even
                // when the list changes order or length. Without the key, buttons would be paired
                // by position, because every iteration reuses the same sequence numbers.
                mobileBuilder.SetKey(pinnedStep);
                mobileBuilder.CloseComponent();
            }
            mobileBuilder.CloseElement();
            // The drawer exists only while a step is open, so closing the step removes it from the
            // tree instead of hiding it.
            if (ViewModel.CurrentPinnedStep.TryGetValue(out var currentStep) && currentStep.IsOpen)
            {
                mobileBuilder.OpenComponent<PinnedStepsDrawer>(21);
                // The drawer gets the whole execution view model plus its close command, while the
                // desktop UserStep gets only the open step's contents.
                mobileBuilder.AddComponentParameter(22, "CloseCommand", ViewModel.ClosePinnedStepCommand);
                mobileBuilder.AddComponentParameter(23, "ViewModel", ViewModel);
                mobileBuilder.AddComponentParameter(24, "ScrollbarVisibility",
                    EventCallback.Factory.Create<bool>(this, ScrollbarVisibility));
                mobileBuilder.CloseComponent();
            }
            mobileBuilder.CloseElement();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(25, "\r\n");
        __builder.OpenElement(26, "div");
        __builder.AddAttribute(27, "class", "pinnedStepDesktopView");
        __builder.OpenElement(28, "div");
        __builder.AddAttribute(29, "style", "transition: width 1s;");
        __builder.OpenComponent<MudItem>(30);
        // Because this uses PinnedContainerWidth, the lg span grows from 1 to 12 when a step
        // opens.
        __builder.AddComponentParameter(31, "lg", PinnedContainerWidth);
        __builder.AddComponentParameter(32, "Class", "pinnedStepsContainerDesktop");
        __builder.AddAttribute(33, "ChildContent", (RenderFragment)(desktopBuilder =>
        {
            desktopBuilder.OpenElement(34, "div");
            desktopBuilder.AddAttribute(35, "class", "d-flex");
            desktopBuilder.OpenElement(36, "div");
            desktopBuilder.AddAttribute(37, "class", "h-100 flex-fixed-width-item pinnedStepsButtonContainerDesktop");
            foreach (var pinnedStep in ViewModel!.PinnedSteps)
            {
                desktopBuilder.OpenComponent<MudButton>(38);
                desktopBuilder.AddComponentParameter(39, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenPinnedStep(pinnedStep.ClickCommand, false)));
                desktopBuilder.AddComponentParameter(40, "Class", "pinnedStepsButton");
                desktopBuilder.AddAttribute(41, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.OpenElement(42, "div");
                    buttonBuilder.AddAttribute(43, "class", "pinnedIconContainer");
                    buttonBuilder.AddAttribute(44, "style", PinnedButtonStyle(pinnedStep));
                    buttonBuilder.OpenComponent<IconComponent>(45);
                    buttonBuilder.AddComponentParameter(46, "Icon", pinnedStep.Icon);
                    buttonBuilder.AddComponentParameter(47, "Color", pinnedStep.Color.ToWebColor());
                    buttonBuilder.AddComponentParameter(48, "Size", 48);
                    buttonBuilder.CloseComponent();
                    buttonBuilder.CloseElement();
                }));
                desktopBuilder.SetKey(pinnedStep);
                desktopBuilder.CloseComponent();
            }
            desktopBuilder.CloseElement();
            desktopBuilder.AddMarkupContent(49, "\r\n                ");
            desktopBuilder.OpenElement(50, "div");
            desktopBuilder.AddAttribute(51, "class", "flex-fill");
            desktopBuilder.AddAttribute(52, "style", "position: relative; min-width: 0; flex-grow: 100;");
            if (ViewModel.CurrentPinnedStep.TryGetValue(out var currentStep) && currentStep.IsOpen)
            {
                desktopBuilder.OpenComponent<UserStep>(53);
                desktopBuilder.AddComponentParameter(54, "ColSpan", 12);
                desktopBuilder.AddComponentParameter(55, "MobileColSpan", 12);
                // The UserStep receives only the open step's contents. IsPinned set to true and
                // TogglePinnedStepCommand render the same component in its pinned form.
                desktopBuilder.AddComponentParameter(56, "ViewModel", currentStep.Contents);
                desktopBuilder.AddComponentParameter(57, "PinnedStepCommand", ViewModel.TogglePinnedStepCommand);
                desktopBuilder.AddComponentParameter(58, "IsHalfScreen", ViewModel.HalfScreen);
                desktopBuilder.AddComponentParameter(59, "IsPinned", true);
                desktopBuilder.AddComponentParameter(60, "ScrollbarVisibility",
                    EventCallback.Factory.Create<bool>(this, ScrollbarVisibility));
                desktopBuilder.CloseComponent();
            }
            desktopBuilder.CloseElement();
            desktopBuilder.CloseElement();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
    }

    /// <summary>
    /// The import runs once, on the first render, and its result replaces the empty value that
    /// OpenPinnedStep checks.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            _module = await Js!.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/ShowBodyScroll.js");
        }
    }
    
    /// <summary>
    /// Called from outside this component, it reloads the open pinned step's contents and
    /// re-renders. When no pinned step is open it does nothing.
    /// </summary>
    public void UserStepUpdated()
    {
        if (ViewModel!.CurrentPinnedStep.TryGetValue(out var currentStep) && currentStep.IsOpen)
        {
            currentStep.ReloadPinnedContent();
            InvokeAsync(StateHasChanged);
        }
    }

    private async Task OpenPinnedStep(ICommand pinnedStepCommand, bool isMobile)
    {
        // Until the module is loaded the whole click is dropped, including the step's command.
        if (!_module.TryGetValue(out var module)) return;
        pinnedStepCommand.Execute(null);

        // The check runs after the command, so it sees the state the command left behind. On
        // mobile, if a step is now current and open, the body gets hide; in every other case,
        // including every desktop click, it gets show.
        if (isMobile && ViewModel!.CurrentPinnedStep.TryGetValue(out var pinnedStep) && pinnedStep.IsOpen)
        {
            await module.InvokeAsync<bool>("SetBodyCss", "webClientBody", "hide");
        }
        else
        {
            await module.InvokeAsync<bool>("SetBodyCss", "webClientBody", "show");
        }
    }

    /// <summary>
    /// For example, if the open current step's color has the web form #2196f3, the result is
    /// background-color:#2196f3 with a solid 2px rgba(0, 0, 0, 0.5) border, a dark ring. Any other
    /// step gets a border in its own color, so no ring shows. Steps are matched by Id equality.
    /// </summary>
    private string PinnedButtonStyle(PinnedStepViewModel pinnedStepViewModel)
    {
        return ViewModel!.CurrentPinnedStep.TryGetValue(out var currentStep) && currentStep.IsOpen
            && pinnedStepViewModel.Id.Equals(currentStep.Id)
            ? $"background-color:{pinnedStepViewModel.Color.ToWebColor()}; border: solid 2px rgba(0, 0, 0, 0.5);"
            : $"background-color:{pinnedStepViewModel.Color.ToWebColor()}; border: solid 2px {pinnedStepViewModel.Color.ToWebColor()};";
    }

    /// <summary>
    /// Builds an inline style from the color's web value as background, with fixed 15px left and
    /// top margins and a 60px maximum width.
    /// </summary>
    private string PinnedStyle(ColorCode colorCode)
    {
        return "background-color:" + colorCode.ToWebColor() +
               "; " +
            "margin-left: 15px; " +
            "margin-top: 15px; " +
            "max-width: 60px";
    }
}
