/*
 * Shows an image preview from the view model when its URI is valid, otherwise bold invalid-image
 * text. Clicking the preview or the close button flips the model's IsFullScreen flag, which drives
 * an overlay holding the full image and a close button. Each flip also sends the parent the
 * inverse of the new flag through ScrollbarVisibility. Rendering is gated by _shouldRender: every
 * render clears it, and only toggles, Escape or view model changes set it again. While full
 * screen, each render ends by moving focus to the close button.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using static ElbeRix.Framework.Util.MaybeExtensions;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class ImageViewer : BaseControl<ImageViewerViewModel>
{
    private const string CloseIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\" opacity=\".87\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2zm4.3 14.3c-.39.39-1.02.39-1.41 0L12 13.41 9.11 16.3c-.39.39-1.02.39-1.41 0-.39-.39-.39-1.02 0-1.41L10.59 12 7.7 9.11c-.39-.39-.39-1.02 0-1.41.39-.39 1.02-.39 1.41 0L12 10.59l2.89-2.89c.39-.39 1.02-.39 1.41 0 .39.39.39 1.02 0 1.41L13.41 12l2.89 2.89c.38.38.38 1.02 0 1.41z\"/>";

    /// <summary>
    /// Filled by the reference capture inside the overlay content and used only to move focus to
    /// the close button.
    /// </summary>
    private MudIconButton? _imageViewerCloseButton;
    /// <summary>
    /// Starts true so the first render runs; OnAfterRenderAsync clears it after every render.
    /// </summary>
    private bool _shouldRender = true;

    /// <summary>
    /// Receives the negation of IsFullScreen, so the parent gets false when the overlay opens and
    /// true when it closes.
    /// </summary>
    [Parameter, EditorRequired]
    public EventCallback<bool> ScrollbarVisibility { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!TryGetViewModel(out var model))
            return;

        if (model.ValidUri)
        {
            builder.OpenElement(0, "img");
            builder.AddAttribute(1, "src", model.ImageUri);
            builder.AddAttribute(2, "class", "imageViewerPreview");
            builder.AddAttribute(3, "alt", "image");
            // Preview click toggles full screen through the same path as the close button.
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleOverlay(model)));
            builder.CloseElement();

            builder.OpenComponent<MudOverlay>(6);
            // Overlay visibility follows the model flag, so it changes only on a render that
            // _shouldRender allows.
            builder.AddComponentParameter(7, "Visible", model.IsFullScreen);
            builder.AddComponentParameter(8, "Class", "imageViewerOverlay");
            // Key-up events on the overlay go to LogKeyPressed, which acts only on Escape.
            builder.AddComponentParameter(9, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, LogKeyPressed));
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(overlayBuilder =>
            {
                overlayBuilder.OpenElement(11, "div");
                overlayBuilder.AddAttribute(12, "class", "imageViewerContainer");
                // The focus task is discarded rather than awaited, so a click anywhere in the
                // container just moves focus back to the close button.
                overlayBuilder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _ = FocusOnImageViewer(); }));

                overlayBuilder.OpenElement(14, "img");
                overlayBuilder.AddAttribute(15, "src", model.ImageUri);
                overlayBuilder.AddAttribute(16, "class", "imageViewerImage");
                overlayBuilder.AddAttribute(17, "alt", "image");
                overlayBuilder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _ = FocusOnImageViewer(); }));
                overlayBuilder.CloseElement();

                overlayBuilder.OpenComponent<MudIconButton>(20);
                overlayBuilder.AddComponentParameter(21, "Icon", CloseIcon);
                overlayBuilder.AddComponentParameter(22, "Size", Size.Large);
                overlayBuilder.AddComponentParameter(23, "Class", "imageViewerCloseButton");
                overlayBuilder.AddComponentParameter(24, "Edge", Edge.Start);
                overlayBuilder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs _) => ToggleOverlay(model)));
                overlayBuilder.AddComponentParameter(26, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, ControlFocused));
                // Reassigned on every render of the overlay content, keeping FocusOnImageViewer
                // pointed at the current button instance.
                overlayBuilder.AddComponentReferenceCapture(27, value => _imageViewerCloseButton = (MudIconButton)value);
                overlayBuilder.CloseComponent();

                overlayBuilder.CloseElement();
            }));
            builder.CloseComponent();
            return;
        }

        // Fallback when the URI is not valid: no overlay or close button is built, so nothing can
        // be toggled.
        builder.OpenComponent<MudText>(28);
        builder.AddComponentParameter(29, "Typo", Typo.body1);
        builder.AddComponentParameter(30, "Style", "font-weight: bold");
        builder.AddAttribute(31, "ChildContent", (RenderFragment)(textBuilder =>
        {
            textBuilder.AddContent(32, model.Strings.InvalidImageText);
        }));
        builder.CloseComponent();
    }

    protected override bool ShouldRender()
    {
        return _shouldRender;
    }

    /// <summary>
    /// The callback is read from the incoming parameters and assigned before the full set is passed
    /// to the base implementation.
    /// </summary>
    public override Task SetParametersAsync(ParameterView parameters)
    {
        if (parameters.TryGetValue<EventCallback<bool>>(nameof(ScrollbarVisibility), out var scrollbarVisibility))
            ScrollbarVisibility = scrollbarVisibility;

        return base.SetParametersAsync(parameters);
    }

    protected override void UnregisterEvents(ImageViewerViewModel model)
    {
        // If the view model is released while full screen, true is sent so the parent is not left
        // with the value false that was sent when the overlay opened.
        if (model.IsFullScreen)
            ScrollbarVisibility.InvokeAsync(true);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (TryGetViewModel(out var model) && model.IsFullScreen)
            await FocusOnImageViewer();

        // Cleared after each render, so later parent renders are skipped until a toggle, Escape or
        // view model change sets it again.
        _shouldRender = false;

        await base.OnAfterRenderAsync(firstRender);
    }

    private ValueTask FocusOnImageViewer()
    {
        // Depends on the capture at the close button having run; the null-forgiving operator skips
        // any check.
        return _imageViewerCloseButton!.FocusAsync();
    }

    private async Task ToggleOverlay(ImageViewerViewModel model)
    {
        ControlFocused();
        // Example: the flag goes from false to true, and ScrollbarVisibility then receives false.
        model.IsFullScreen = !model.IsFullScreen;
        _shouldRender = true;
        await ScrollbarVisibility.InvokeAsync(!model.IsFullScreen);
    }

    protected override void ViewModelChanged(ImageViewerViewModel model)
    {
        _shouldRender = true;
    }

    private void LogKeyPressed(KeyboardEventArgs eventArgs)
    {
        if (eventArgs.Key == "Escape")
        {
            // Escape flips the state and notifies ScrollbarVisibility, like ToggleOverlay.
            TryGetViewModel().IfSome(model =>
            {
                model.IsFullScreen = !model.IsFullScreen;
                _ = ScrollbarVisibility.InvokeAsync(!model.IsFullScreen);
            });

            // Set even when no view model is found, so the next render pass still runs.
            _shouldRender = true;
        }
    }
}
