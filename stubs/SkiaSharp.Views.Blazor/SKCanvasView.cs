// Stand-in for SkiaSharp.Views.Blazor, which NuGet does not serve here. SKCanvasView draws with
// SkiaSharp on a raster surface of its width and height (set by Width/Height parameters or the
// "width"/"height" attributes, else 300 x 150) and shows the drawing as a PNG image; the other
// attributes (class, style, id, pointer and touch handlers) go on that image. Invalidate draws
// again. No GPU, no pixel-density scaling.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace SkiaSharp.Views.Blazor;

public class SKPaintSurfaceEventArgs : EventArgs
{
    public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
    {
        Surface = surface;
        Info = info;
        RawInfo = info;
    }

    public SKSurface Surface { get; }

    public SKImageInfo Info { get; }

    public SKImageInfo RawInfo { get; }
}

public class SKCanvasView : ComponentBase
{
    private string _image;

    [Parameter] public Action<SKPaintSurfaceEventArgs> OnPaintSurface { get; set; }

    [Parameter] public bool IgnorePixelScaling { get; set; }

    [Parameter] public bool EnableRenderLoop { get; set; }

    [Parameter(CaptureUnmatchedValues = true)] public IDictionary<string, object> AdditionalAttributes { get; set; }

    public void Invalidate()
    {
        Paint();
        InvokeAsync(StateHasChanged);
    }

    protected override void OnParametersSet() => Paint();

    private int Size(string name, int fallback) =>
        AdditionalAttributes != null && AdditionalAttributes.TryGetValue(name, out var value)
        && int.TryParse(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), out var size) && size > 0 ? size : fallback;

    private void Paint()
    {
        if (OnPaintSurface == null)
        {
            return;
        }

        var info = new SKImageInfo(Size("width", 300), Size("height", 150));
        using var surface = SKSurface.Create(info);
        OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
        using var image = surface.Snapshot();
        using var data = image.Encode(SKEncodedImageFormat.Png, 100);
        _image = "data:image/png;base64," + Convert.ToBase64String(data.ToArray());
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "img");
        builder.AddMultipleAttributes(1, AdditionalAttributes);
        builder.AddAttribute(2, "src", _image);
        builder.CloseElement();
    }
}
