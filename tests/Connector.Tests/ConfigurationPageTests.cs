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

public class GreeterDetails : DetailsBase<GreeterConfiguration>
{
    public string? Shown => ConnectorConfiguration?.Name;
}

/// <summary>An interface whose every call one function answers (null for what a page does not use).</summary>
public class Answering<T> : DispatchProxy
{
    private Func<MethodInfo, object?> answer = _ => null;

    protected override object? Invoke(MethodInfo? method, object?[]? args) => answer(method!);

    public static T With(Func<MethodInfo, object?> answer)
    {
        var proxy = DispatchProxy.Create<T, Answering<T>>();
        ((Answering<T>)(object)proxy!).answer = answer;
        return proxy;
    }
}

/// <summary>
/// The configuration pages on a store that answers asynchronously, as PostgreSQL and SQL Server do.
/// </summary>
public class ConfigurationPageTests
{
    [Fact]
    public async Task TheDetailsPageReloadsAConfigurationUpdatedElsewhere()
    {
        // Disposed only once the page has answered: a blocked dispatcher would hold the disposal too.
        var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        var loads = 0;
        async Task<GreeterConfiguration> Load()
        {
            await Task.Yield();
            return new GreeterConfiguration { Name = "load " + Interlocked.Increment(ref loads) };
        }
        var events = new Elberix.EventAggregator.EventAggregator();
        context.Services.AddSingleton<IEventAggregator>(events);
        context.Services.AddSingleton(Answering<IConfigurationRepository<GreeterConfiguration>>.With(m => m.Name == "GetConfigurationByIdAsync" ? Load() : null));
        context.Services.AddSingleton(Answering<IRequestContextFactory>.With(_ => null));
        context.Services.AddSingleton(Answering<IConfigurationValidationService<GreeterConfiguration>>.With(_ => null));
        context.Services.AddScoped<Radzen.DialogService>();
        var id = Guid.NewGuid();
        var page = context.Render<GreeterDetails>(p => p.Add(x => x.Id, id));
        page.WaitForAssertion(() => Assert.Equal("load 1", page.Instance.Shown));

        var updated = events.GetEvent<ConfigurationUpdatedEvent>();
        updated.Logger = NullLogger.Instance;
        updated.Publish(new ConnectorConfigurationSlim { Id = id, Name = "greeter", Tags = "" }, new RequestContext { Partner = Elberix.Connector.Service.Core.Areas.Partner.Model.Partner.InternalPartner });

        Assert.True(SpinWait.SpinUntil(() => page.Instance.Shown == "load 2", TimeSpan.FromSeconds(10)), "the page did not reload");
        await context.DisposeAsync();
    }
}
