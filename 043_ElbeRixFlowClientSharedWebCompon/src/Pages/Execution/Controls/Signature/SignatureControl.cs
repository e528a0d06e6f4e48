/*
 * Renders a signature field as a prompt followed by a preview. When the JS runtime is in-process,
 * the preview is a SkiaSharp canvas that draws a decoded bitmap. Otherwise it is an img element
 * filled through ShowBlobImageService. Clicking the preview, or pressing Enter while it is
 * focused, runs the view model's OpenCommand. Whenever the view model's value changes, and once at
 * registration, HandleValueRendering loads the stream or clears the preview. The _restoreImage and
 * _clear flags tell the next OnPaintSurface call what to draw.
 */
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using SkiaSharp;
using SkiaSharp.Views.Blazor;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using ElbeRix.Framework.Util;
using Microsoft.AspNetCore.Components.Web;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Signature;

public class SignatureControl : BaseControl<SignatureViewModel>
{
    /// <summary>
    /// Icon markup shown while no signature exists, used in both the canvas branch and the img
    /// branch.
    /// </summary>
    private const string EditIcon =
        "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM5.92 19H5v-.92l9.06-9.06.92.92L5.92 19zM20.71 5.63l-2.34-2.34c-.2-.2-.45-.29-.71-.29s-.51.1-.7.29l-1.83 1.83 3.75 3.75 1.83-1.83c.39-.39.39-1.02 0-1.41z\"/>";

    [Inject] private ShowBlobImageService ShowBlobImageService { get; set; }
    [Inject] private IJSRuntime JsRuntime { get; set; }
    [Inject] private IViewInjector ViewInjector { get; set; }

    /// <summary>
    /// Built from a new Guid, so each control instance gets its own element id for the blob image
    /// service to target.
    /// </summary>
    private readonly string _signaturePreviewElementId = string.Concat("signaturePreview-", Guid.NewGuid().ToShortGuid());

    /// <summary>
    /// Keeps the first decoded bitmap, so every resize starts from it rather than from an already
    /// resized copy.
    /// </summary>
    private SKBitmap _originalSignature;
    private SKCanvasView _signatureCanvasPreview;
    private SKBitmap _signaturePreviewBitmap;
    /// <summary>
    /// Set when a new bitmap is decoded and reset after it is drawn, which forces a draw even if
    /// the canvas size is unchanged.
    /// </summary>
    private bool _restoreImage;
    private int _lastCanvasWidth;
    private int _lastCanvasHeight;
    /// <summary>
    /// Set when the value becomes none so the next paint wipes the old signature.
    /// </summary>
    private bool _clear = false;
    private bool _supportsJavaScript;

    /// <summary>
    /// The extra content class applies only while there is no bitmap to show.
    /// </summary>
    private string SignatureClass => "signatureContainer signatureCanvasPreview " +
                                    (_signaturePreviewBitmap is null ? "signatureCanvasPreviewContent" : string.Empty);

    private static string SignatureIconClass => "signatureContainer signaturePreviewIcon";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!TryGetViewModel(out var model))
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "display: block");
        builder.OpenComponent<ControlPrompt>(2);
        builder.AddComponentParameter(3, "Prompt", model.Prompt);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(5, "div");
        // Decided once in OnInitialized: canvas rendering only with an in-process runtime,
        // otherwise a plain img element.
        if (_supportsJavaScript)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "style", "display: flex; position: relative;");
            builder.OpenComponent<SKCanvasView>(8);
            builder.AddComponentParameter(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenDrawCanvas));
            builder.AddComponentParameter(10, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, ItemFocused));
            builder.AddComponentParameter(11, "OnPaintSurface", new Action<SKPaintSurfaceEventArgs>(OnPaintSurface));
            builder.AddComponentParameter(12, "IgnorePixelScaling", true);
            builder.AddComponentParameter(13, "class", SignatureClass);
            builder.AddComponentParameter(14, "tabindex", "0");
            builder.AddComponentReferenceCapture(15, value => _signatureCanvasPreview = (SKCanvasView)value);
            builder.CloseComponent();

            // The edit-icon overlay disappears once a bitmap has been decoded.
            if (_signaturePreviewBitmap is null)
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", SignatureIconClass);
                builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
                builder.OpenComponent<MudIcon>(19);
                builder.AddComponentParameter(20, "Icon", EditIcon);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", SignatureClass);
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenDrawCanvas));
            builder.OpenElement(24, "img");
            builder.AddAttribute(25, "style", "background-color: #efefef");
            builder.AddAttribute(26, "id", _signaturePreviewElementId);
            builder.CloseElement();

            // In the img branch the icon depends on the model value rather than on a bitmap,
            // because no bitmap is decoded here.
            if (model.Value.IsNone())
            {
                builder.OpenComponent<MudIcon>(27);
                builder.AddComponentParameter(28, "Icon", EditIcon);
                builder.AddComponentParameter(29, "Class", SignatureIconClass);
                builder.AddComponentParameter(30, "Style", "align-self: center");
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        _supportsJavaScript = JsRuntime is IJSInProcessRuntime;
        base.OnInitialized();
    }

    protected override void RegisterEvents(SignatureViewModel model)
    {
        model.OnValueUpdated += Restore;
        // Renders the current value right away, since OnValueUpdated only fires on later changes.
        HandleValueRendering();
    }

    protected override void UnregisterEvents(SignatureViewModel model)
    {
        model.OnValueUpdated -= Restore;
    }

    private void Restore(object b, EventArgs _)
    {
        HandleValueRendering();
    }

    private void HandleValueRendering()
    {
        if (!TryGetViewModel(out var model))
            return;

        if (JsRuntime is IJSInProcessRuntime)
        {
            // Uses the same runtime test as OnInitialized, so the loading path matches the markup
            // that was rendered.
            model.Value.Switch(RestoreSignatureFromStreamAsync, SetSignatureToNone);
        }
        else
        {
            model.Value.Switch(RestoreSignatureImageFromStreamAsync, SetSignatureImageToNone);
        }
    }

    private void ItemFocused(KeyboardEventArgs e)
    {
        if (e.Repeat)
        {
            return;
        }

        // Only a plain Enter opens the drawer; Ctrl+Enter and held-key repeats are ignored.
        if (!e.CtrlKey && e.Code == "Enter" && TryGetViewModel(out var model))
        {
            model.OpenCommand.Execute(null);
        }
    }

    private async void SetSignatureImageToNone()
    {
        // An empty source clears the img element.
        await ShowBlobImageService.SetImage(_signaturePreviewElementId, "");
        await InvokeAsync(StateHasChanged);
    }

    private async void SetSignatureToNone()
    {
        _signaturePreviewBitmap = null;
        _clear = true;
        await InvokeAsync(StateHasChanged);
        // Invalidate after re-rendering triggers OnPaintSurface, which sees _clear and wipes the
        // canvas.
        _signatureCanvasPreview?.Invalidate();
    }

    private async void RestoreSignatureImageFromStreamAsync(Func<Task<Stream>> source)
    {
        await ShowBlobImageService.ShowImage(_signaturePreviewElementId, async () => await source());
        await InvokeAsync(StateHasChanged);
    }

    private async void RestoreSignatureFromStreamAsync(Func<Task<Stream>> source)
    {
        // The stream is disposed once decoding finishes.
        await using var stream = await source();
        _signaturePreviewBitmap = SKBitmap.Decode(stream);
        // The same bitmap becomes the original for later size changes.
        _originalSignature = _signaturePreviewBitmap;
        _restoreImage = true;
        await InvokeAsync(StateHasChanged);
        _signatureCanvasPreview?.Invalidate();
    }

    private void OnPaintSurface(SKPaintSurfaceEventArgs e)
    {
        var shouldRender = false;
        // The first paint always counts as a size change, because the stored width and height
        // start at zero.
        if (_lastCanvasWidth != e.Info.Width || _lastCanvasHeight != e.Info.Height)
        {
            _lastCanvasWidth = e.Info.Width;
            _lastCanvasHeight = e.Info.Height;
            // A pending restore is drawn from the new bitmap without resizing; only later size
            // changes resample it from the original.
            if (_signaturePreviewBitmap is not null && _originalSignature is not null && !_restoreImage)
            {
                _signaturePreviewBitmap =
                    _originalSignature.Resize(_originalSignature.Info.WithSize(e.Info.Width, e.Info.Height),
                        SKFilterQuality.High);
            }

            shouldRender = true;
        }

        if (_clear)
        {
            e.Surface.Canvas.Clear(SKColors.Transparent);
            _clear = false;
        }

        // Draws only after the base reports the control rendered, and only for a pending restore
        // or a size change, so ordinary repaints leave the canvas as it is.
        if ((IsRendered && (_restoreImage || shouldRender)) && _signaturePreviewBitmap is not null)
        {
            e.Surface.Canvas.Clear(SKColors.Transparent);

            var image = SKImage.FromBitmap(_signaturePreviewBitmap);
            using var paint = new SKPaint { FilterQuality = SKFilterQuality.High, IsAntialias = true };
            // Fits the image inside the canvas and centres it; e.g. canvas 300×100 and image
            // 600×400 give scale min(0.5, 0.25) = 0.25, a 150×100 image, x = 75 and y = 0.
            var scale = Math.Min((float)e.Info.Width / image.Width, (float)e.Info.Height / image.Height);
            var x = (e.Info.Width - (scale * image.Width)) / 2;
            var y = (e.Info.Height - (scale * image.Height)) / 2;
            var targetRect = new SKRect(x, y, x + (scale * image.Width), y + (scale * image.Height));

            e.Surface.Canvas.DrawImage(image, targetRect, paint);

            e.Surface.Canvas.Flush();
            _restoreImage = false;
        }
    }

    private void OpenDrawCanvas()
    {
        if (TryGetViewModel(out var model))
        {
            model.OpenCommand.Execute(null);
        }
    }

    private void OnClick()
    {
        // Marks the control as focused before opening the drawing canvas.
        ControlFocused();
        OpenDrawCanvas();
    }
}
