// Stand-in for Microsoft.AspNetCore.Components.WebView.WindowsForms (not served here): the
// BlazorWebView control 020 puts in its window, holding its host page, services and root
// components over a WebView2 control (Microsoft.Web.WebView2's; it shows nothing here: no browser engine).
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Web.WebView2.WinForms;

namespace Microsoft.AspNetCore.Components.WebView.WindowsForms
{
    public record RootComponent(string Selector, Type ComponentType, IDictionary<string, object> Parameters);

    public class RootComponentsCollection : List<RootComponent>
    {
        public void Add<TComponent>(string selector, IDictionary<string, object> parameters = null) where TComponent : IComponent =>
            Add(new RootComponent(selector, typeof(TComponent), parameters));
    }

    public class BlazorWebView : Control
    {
        public BlazorWebView()
        {
            Controls.Add(WebView);
        }

        public string HostPage { get; set; }

        public IServiceProvider Services { get; set; }

        public RootComponentsCollection RootComponents { get; } = new();

        public WebView2 WebView { get; } = new() { Dock = DockStyle.Fill };
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class BlazorWebViewServiceCollectionExtensions
    {
        public static IServiceCollection AddWindowsFormsBlazorWebView(this IServiceCollection services) => services;
    }
}
