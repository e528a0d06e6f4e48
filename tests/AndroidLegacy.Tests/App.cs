using System.Collections.Concurrent;
using Android.App;
using Android.OS;
using Microsoft.AspNetCore.Builder;
using ElbeRix.Flow.Client.Android;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AndroidLegacy.Tests;

/// <summary>The legacy app (086) on the Android stand-in, against the Flow server stand-in on 127.0.0.1.</summary>
public sealed class ServerFixture : IAsyncLifetime
{
    private WebApplication server;
    public string Address { get; private set; }
    public IServiceProvider Services => server.Services;
    public string Workflows { get; } = Directory.CreateTempSubdirectory().FullName;
    /// <summary>The executions the client ended on the server (RemoveExecution), with the workflow tasks the server held for each.</summary>
    public ConcurrentDictionary<Guid, List<JObject>> Ended { get; } = new();

    public async Task InitializeAsync()
    {
        server = FlowServerStandIn.Create(["--urls", "http://127.0.0.1:0", "--Users:0:Login=anna", "--Users:0:Password=secret", "--LegacyWorkflows=" + Workflows, "--LegacyOffline=Order", "--Environments=Production,Test"]);
        var tasks = server.Services.GetRequiredService<FlowServerState>().LegacyTasks;
        server.Use(async (context, next) =>
        {
            if (context.Request.Path == "/api/WorkflowTask/RemoveExecution" && Guid.TryParse(context.Request.Query["executionGuid"], out var execution))
                Ended[execution] = tasks.Values.Where(t => (Guid)t["ExecutionGuid"] == execution).ToList();
            await next();
        });
        await server.StartAsync();
        Address = server.Urls.First();
    }

    public async Task DisposeAsync() => await server.DisposeAsync();
}

public static class App
{
    private static readonly List<Exception> crashes = new();
    private static readonly StringWriter console = new();
    /// <summary>What was thrown on the main looper since the launch.</summary>
    public static List<Exception> Crashes { get { lock (crashes) return crashes.ToList(); } }
    static App() { Looper.UnhandledException += e => { lock (crashes) crashes.Add(e); }; Console.SetOut(TextWriter.Synchronized(console)); }

    public static void Launch()
    {
        lock (crashes) crashes.Clear();
        console.GetStringBuilder().Clear();
        Platform.Start<FlowApplication>("se.elberix.flow");
        Platform.Launch();
        Platform.Idle();
    }

    /// <summary>Runs the main looper until the condition holds (the app's work runs partly off it).</summary>
    public static void Until(Func<bool> condition, int seconds = 20)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (!Looper.Run(condition))
        {
            if (DateTime.UtcNow > until)
                throw new TimeoutException("The app did not get there. On top: " + Looper.Run(() => Platform.Top?.GetType().Name) +
                    "; dialogs: " + Looper.Run(() => Platform.Dialogs.Count) + "; crashes: " + string.Join("\n", crashes) + "\nconsole: " + console);
            Thread.Sleep(50);
        }
    }
}
