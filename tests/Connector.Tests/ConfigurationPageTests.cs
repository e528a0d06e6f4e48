/*
 * Renders the configuration details and index pages with bUnit. The repository answers
 * asynchronously and numbers each load, and a real event aggregator publishes configuration
 * changes. Answering<T> turns an interface into a proxy that forwards every call to one function.
 * That function drives the repository, while the page's other services answer null. Each test
 * waits for the first load, publishes an updated or deleted event, and then polls until a second
 * load appears.
 */
using System.Reflection;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Elberix.Connector.Service.Core.Areas.Configuration.Events;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Pages;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.EventAggregator;

/// <summary>
/// Exposes the name of the configuration the details page loaded, so the test can see which load it
/// shows.
/// </summary>
public class GreeterDetails : DetailsBase<GreeterConfiguration>
{
    public string? Shown => ConnectorConfiguration?.Name;
}

/// <summary>
/// The name of the index page's single configuration. It is null before loading or when the list is
/// not exactly one item.
/// </summary>
public class GreeterIndex : IndexBase<GreeterConfiguration>
{
    public string? Shown => Configurations?.SingleOrDefault()?.Name;
}

/// <summary>An interface whose every call one function answers (null for what a page does not use).</summary>
public class Answering<T> : DispatchProxy
{
    /// <summary>
    /// Answers null until With sets the function.
    /// </summary>
    private Func<MethodInfo, object?> answer = _ => null;

    /// <summary>
    /// Every interface call goes to the function with its MethodInfo; the arguments are ignored.
    /// </summary>
    protected override object? Invoke(MethodInfo? method, object?[]? args) => answer(method!);

    public static T With(Func<MethodInfo, object?> answer)
    {
        // The proxy is a T whose calls land in an Answering<T>. The cast through object reaches
        // that instance so its function can be set.
        var proxy = DispatchProxy.Create<T, Answering<T>>();
        ((Answering<T>)(object)proxy!).answer = answer;
        return proxy;
    }
}

/// <summary>
/// The configuration pages on a store that answers asynchronously, as PostgreSQL and SQL Server do: a
/// configuration changed elsewhere is loaded again. Each context is disposed only once its page has
/// answered, since a blocked dispatcher would hold the disposal too.
/// </summary>
public class ConfigurationPageTests
{
    /// <summary>
    /// Counts loads across both pages' calls. Interlocked keeps the numbering exact when loads
    /// overlap.
    /// </summary>
    private int loads;

    private async Task<GreeterConfiguration> Load()
    {
        // Makes each load finish asynchronously, the way a database-backed store would, instead of
        // completing during the call.
        await Task.Yield();
        // The first load is named "load 1" and the next "load 2", so a changed name proves the
        // page loaded again.
        return new GreeterConfiguration { Name = "load " + Interlocked.Increment(ref loads) };
    }

    private BunitContext Context(Elberix.EventAggregator.EventAggregator events)
    {
        var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.Services.AddSingleton<IEventAggregator>(events);
        // Both repository reads go through Load; the get-all call wraps the single result in a
        // list. Any other member answers null.
        context.Services.AddSingleton(Answering<IConfigurationRepository<GreeterConfiguration>>.With(m => m.Name switch
        {
            "GetConfigurationByIdAsync" => Load(),
            "GetAllConfigurationsAsync" => Load().ContinueWith(t => (IList<GreeterConfiguration>)new List<GreeterConfiguration> { t.Result }),
            _ => null
        }));
        context.Services.AddSingleton(Answering<IRequestContextFactory>.With(_ => null));
        context.Services.AddSingleton(Answering<IConfigurationValidationService<GreeterConfiguration>>.With(_ => null));
        context.Services.AddSingleton(Answering<Elberix.Connector.Runtime.Services.IEnvironmentService>.With(_ => null));
        context.Services.AddSingleton(Answering<IConfigurationQueueService>.With(_ => null));
        context.Services.AddScoped<Radzen.DialogService>();
        context.AddAuthorization();
        return context;
    }

    /// <summary>
    /// Takes the event from the shared aggregator, gives it a null logger and publishes a slim
    /// configuration with the given id on behalf of the internal partner.
    /// </summary>
    private static void Publish<TEvent>(Elberix.EventAggregator.EventAggregator events, Guid id) where TEvent : Elberix.Connector.Service.Core.Areas.Events.LoggedEvent<ConnectorConfigurationSlim>, new()
    {
        var changed = events.GetEvent<TEvent>();
        changed.Logger = NullLogger.Instance;
        changed.Publish(new ConnectorConfigurationSlim { Id = id, Name = "greeter", Tags = "" }, new RequestContext { Partner = Elberix.Connector.Service.Core.Areas.Partner.Model.Partner.InternalPartner });
    }

    [Fact]
    public async Task TheDetailsPageReloadsAConfigurationUpdatedElsewhere()
    {
        var events = new Elberix.EventAggregator.EventAggregator();
        var context = Context(events);
        var id = Guid.NewGuid();
        var page = context.Render<GreeterDetails>(p => p.Add(x => x.Id, id));
        page.WaitForAssertion(() => Assert.Equal("load 1", page.Instance.Shown));

        // Uses the same id the details page shows, so the update concerns its configuration.
        Publish<ConfigurationUpdatedEvent>(events, id);

        // Polls for up to ten seconds for the second load.
        Assert.True(SpinWait.SpinUntil(() => page.Instance.Shown == "load 2", TimeSpan.FromSeconds(10)), "the page did not reload");
        await context.DisposeAsync();
    }

    [Fact]
    public async Task TheIndexPageReloadsAfterAConfigurationIsDeletedElsewhere()
    {
        var events = new Elberix.EventAggregator.EventAggregator();
        var context = Context(events);
        var page = context.Render<GreeterIndex>();
        page.WaitForAssertion(() => Assert.Equal("load 1", page.Instance.Shown));

        // Any deleted id, even one the page never listed, makes the index load again.
        Publish<ConfigurationDeletedEvent>(events, Guid.NewGuid());

        Assert.True(SpinWait.SpinUntil(() => page.Instance.Shown == "load 2", TimeSpan.FromSeconds(10)), "the page did not reload");
        await context.DisposeAsync();
    }
}
