// Stand-in for the parts of .NET MAUI embedding and Syncfusion's MAUI image editor that the apps call
// (neither is served here, and there is no MAUI host): an app builder with its services, a context, an
// image source read from a stream and an image editor that hands back the picture it was given, with the
// strokes a finger drew on its view (its pen; it offers no other editing).
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui
{
    public class MauiContext
    {
        public MauiContext(IServiceProvider services, Android.Content.Context context) { Services = services; Context = context; }
        public IServiceProvider Services { get; }
        public Android.Content.Context Context { get; }
    }
}

namespace Microsoft.Maui.Hosting
{
    public sealed class MauiApp
    {
        private MauiApp(IServiceProvider services) { Services = services; }
        public IServiceProvider Services { get; }
        public static MauiAppBuilder CreateBuilder() => new();
        internal static MauiApp Create(IServiceProvider services) => new(services);
    }
    public sealed class MauiAppBuilder
    {
        public IServiceCollection Services { get; } = new ServiceCollection();
        public MauiApp Build() => MauiApp.Create(Services.BuildServiceProvider());
    }
}

namespace Microsoft.Maui.Embedding
{
    public static class AppHostBuilderExtensions
    {
        public static Hosting.MauiAppBuilder UseMauiEmbedding<TApp>(this Hosting.MauiAppBuilder builder) where TApp : Controls.Application
        {
            builder.Services.AddSingleton<Controls.Application, TApp>();
            return builder;
        }
    }
}

namespace Microsoft.Maui.Controls
{
    public class Application { }
    public abstract class View
    {
        internal virtual Android.Views.View CreatePlatformView(MauiContext context) => new Android.Widget.FrameLayout(context.Context);
    }
    public abstract class ImageSource
    {
        public static ImageSource FromStream(Func<CancellationToken, Task<Stream>> stream) => new StreamImageSource { Stream = stream };
    }
    public sealed class StreamImageSource : ImageSource { public Func<CancellationToken, Task<Stream>> Stream { get; set; } }
}

namespace Microsoft.Maui.Platform
{
    public static class ElementExtensions
    {
        /// <summary>The Android view that shows the element (a plain frame on the stand-in, which an image editor takes touches on).</summary>
        public static Android.Views.View ToPlatform(this Controls.View element, MauiContext context) => element.CreatePlatformView(context);
    }
}

namespace Syncfusion.Maui.Core.Hosting
{
    public static class AppHostBuilderExtensions
    {
        public static Microsoft.Maui.Hosting.MauiAppBuilder ConfigureSyncfusionCore(this Microsoft.Maui.Hosting.MauiAppBuilder builder) => builder;
    }
}

namespace Syncfusion.Maui.Core.Localization
{
    public static class LocalizationResourceAccessor { public static System.Resources.ResourceManager ResourceManager { get; set; } }
}

namespace Syncfusion.Maui.ImageEditor
{
    public class SfImageEditor : Microsoft.Maui.Controls.View
    {
        private readonly System.Collections.Generic.HashSet<string> hidden = new();
        private readonly System.Collections.Generic.List<System.Collections.Generic.List<(int X, int Y)>> strokes = new();
        public bool ShowToolbar { get; set; }
        public Microsoft.Maui.Controls.ImageSource Source { get; set; }
        /// <summary>Whether the picture was changed in the editor (a stroke was drawn on it).</summary>
        public bool IsImageEdited => strokes.Count > 0;
        public void SetToolbarItemVisibility(string item, bool visible) { if (visible) hidden.Remove(item); else hidden.Add(item); }
        public bool IsToolbarItemVisible(string item) => !hidden.Contains(item);

        /// <summary>The picture with the strokes drawn on it in the pen's colour (red), one pixel wide.</summary>
        public async Task<Stream> GetImageStream()
        {
            var source = Source is Microsoft.Maui.Controls.StreamImageSource s ? await s.Stream(CancellationToken.None) : Stream.Null;
            if (!IsImageEdited) return source;
            Android.Graphics.Bitmap picture;
            using (source) picture = Android.Graphics.BitmapFactory.DecodeStream(source);
            foreach (var stroke in strokes)
                for (var i = 0; i < stroke.Count; i++)
                {
                    var (from, to) = (stroke[Math.Max(0, i - 1)], stroke[i]);
                    var steps = Math.Max(Math.Abs(to.X - from.X), Math.Abs(to.Y - from.Y));
                    for (var step = 0; step <= steps; step++)
                    {
                        var (x, y) = steps == 0 ? to : (from.X + (to.X - from.X) * step / steps, from.Y + (to.Y - from.Y) * step / steps);
                        if (x >= 0 && y >= 0 && x < picture.Width && y < picture.Height) picture.SetPixel(x, y, Android.Graphics.Color.Red);
                    }
                }
            var edited = new MemoryStream();
            picture.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, edited);
            edited.Position = 0;
            return edited;
        }

        internal override Android.Views.View CreatePlatformView(Microsoft.Maui.MauiContext context) => new Surface(this, context.Context);

        /// <summary>The editor's view: a finger pressed, moved and lifted on it draws a stroke on the picture (shown at its own size at the view's corner).</summary>
        private sealed class Surface(SfImageEditor editor, Android.Content.Context context) : Android.Widget.FrameLayout(context)
        {
            public override bool OnTouchEvent(Android.Views.MotionEvent e)
            {
                if (e.Action == Android.Views.MotionEventActions.Down) editor.strokes.Add(new());
                if (editor.strokes.Count > 0) editor.strokes[^1].Add(((int)e.GetX(), (int)e.GetY()));
                return true;
            }
        }
    }
}
