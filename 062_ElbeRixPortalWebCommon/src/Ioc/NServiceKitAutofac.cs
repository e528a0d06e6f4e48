using System.Runtime.Remoting.Messaging;
using Autofac;
using Autofac.Core.Lifetime;
using NServiceKit.WebHost.Endpoints;

namespace ElbeRix.Portal.Web.Common.Ioc;

/// <summary>
/// Подключение IOC-контейнера Autofac к услуге NServiceKit.
/// Если загрузка контейнера выполняется в файле Global.asax:
/// 
/// NServiceKitAutofac.UseAutofac(this, IocRegistrator.Container);
/// 
/// Если загрузка контейнера выполняется с помощью OWIN:
/// 
/// public override IAppHost Configure(Container nsKitContainer)
/// {
///     nsKitContainer.UseAutofac(Container);
///     return this;
/// }
/// </summary>
public static class NServiceKitAutofac
{
    /// <summary>
    /// Интеграция контейнера Autofac в контейнер NServiceKit.
    /// </summary>
    /// <param name="appHost">Базовый хост NServiceKit.</param>
    /// <param name="container">Контейнер Autofac.</param>
    public static AppHostBase UseAutofac(this AppHostBase appHost, IContainer container)
    {
        appHost.Container.Adapter = new AutofacIocAdapter(container);

        // Each request opens its own lifetime scope tagged as the request scope, so per-request
        // registrations resolve to one instance per request.
        appHost.RequestFilters.Add((req, resp, dto) =>
        {
            // https://github.com/NServiceKit/NServiceKit/wiki/Request%20and%20response%20filters
            CreateScope(container);
        });

        // Disposing the scope here releases the per-request instances; if a response filter is
        // skipped, the scope stays alive until it is garbage collected.
        appHost.ResponseFilters.Add((req, resp, dto) =>
        {
            // https://autofac.org/apidoc/html/F276A364.htm
            DisposeScope();
        });

        appHost.ResponseFilters.Add((req, resp, dto) =>
        {
            // Tells clients not to reuse cached responses without checking with the server.
            resp.AddHeader("Cache-Control", "no-cache");
        });

        return appHost;
    }

    private static void CreateScope(IContainer container)
    {
        var autofacScope = container.BeginLifetimeScope(MatchingScopeLifetimeTags.RequestLifetimeScopeTag);
        // The logical call context flows across async calls within the request, so the adapter
        // finds the same scope.
        CallContext.LogicalSetData(Consts.AutofacScopeLogicalContextKey, autofacScope);
    }

    private static void DisposeScope()
    {
        (CallContext.LogicalGetData(Consts.AutofacScopeLogicalContextKey) as ILifetimeScope)?.Dispose();
    }
}
