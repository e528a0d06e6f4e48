using Bunit;
using Elberix.Connector.Service.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

/// <summary>
/// A connector service's own host (in-process, its store a fresh SQLite file), schema made as the
/// program makes it, and a page renderer on its services.
/// </summary>
public sealed class ConnectorHost : IAsyncDisposable
{
    public static async Task<ConnectorHost> Start<TStartup, TContext>() where TStartup : class where TContext : DbContext
    {
        var folder = Directory.CreateTempSubdirectory("connector").FullName;
        var host = Infrastructure.CreateHostBuilder<TStartup>(["--urls", "http://127.0.0.1:0",
            "--ConnectionStrings:LocalDb", $"Data Source={Path.Combine(folder, "connector.db")}"]).Build();
        using (var scope = host.Services.CreateScope())
            scope.ServiceProvider.GetRequiredService<TContext>().Database.EnsureCreated();
        await host.StartAsync();
        var pages = new BunitContext();
        pages.JSInterop.Mode = JSRuntimeMode.Loose;
        pages.Services.AddFallbackServiceProvider(host.Services.CreateScope().ServiceProvider);
        pages.Services.AddScoped<Radzen.DialogService>().AddScoped<Radzen.NotificationService>();
        pages.AddAuthorization().SetAuthorized("admin");
        return new ConnectorHost { Host = host, Pages = pages, Folder = folder };
    }

    public IHost Host { get; private init; }
    public BunitContext Pages { get; private init; }
    public string Folder { get; private init; }

    public T Get<T>() => Host.Services.GetRequiredService<T>();

    /// <summary>Waits (up to 30 s) until the probe holds.</summary>
    public static async Task Until(Func<Task<bool>> probe)
    {
        for (var i = 0; i < 150 && !await probe(); i++)
            await Task.Delay(200);
    }

    public async ValueTask DisposeAsync()
    {
        await Pages.DisposeAsync();
        await Host.StopAsync();
        Host.Dispose();
    }
}
