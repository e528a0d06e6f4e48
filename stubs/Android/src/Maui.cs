// Stand-in for the parts of .NET MAUI embedding and Syncfusion's MAUI image editor that the apps call
// (neither is served here, and there is no MAUI host): an app builder with its services, a context, an
// image source read from a stream and an image editor that hands back the picture it was given (it
// draws nothing and offers no editing of its own).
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
    public abstract class View { }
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
        /// <summary>The Android view that shows the element (a plain frame on the stand-in).</summary>
        public static Android.Views.View ToPlatform(this Controls.View element, MauiContext context) => new Android.Widget.FrameLayout(context.Context);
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
        public bool ShowToolbar { get; set; }
        public Microsoft.Maui.Controls.ImageSource Source { get; set; }
        /// <summary>Whether the picture was changed in the editor (never, on the stand-in).</summary>
        public bool IsImageEdited { get; private set; }
        public void SetToolbarItemVisibility(string item, bool visible) { if (visible) hidden.Remove(item); else hidden.Add(item); }
        public bool IsToolbarItemVisible(string item) => !hidden.Contains(item);
        public async Task<Stream> GetImageStream() =>
            Source is Microsoft.Maui.Controls.StreamImageSource s ? await s.Stream(CancellationToken.None) : Stream.Null;
    }
}
