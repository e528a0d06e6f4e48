using System.Runtime.Remoting.Messaging;
using Autofac;
using NServiceKit.Configuration;

namespace ElbeRix.Portal.Web.Common.Ioc;

/// <summary>
/// Адаптер IOC-контейнера Autofac для NServiceKit.
/// Использует ClaimsIdentity для текущего запроса чтобы получить нужный Lifetime.
/// </summary>
public class AutofacIocAdapter : IContainerAdapter
{
    /// <summary>
    /// Базовый контейнер, созданный в конструкторе AppHostBase.
    /// </summary>
    /// <param name="container">Базовый контейнер Autofac.</param>
    public AutofacIocAdapter(IContainer container)
    {
        Container = container;
    }

    /// <summary>
    /// Базовый контейнер, созданный в конструкторе AppHostBase.
    /// </summary>
    public IContainer Container { get; }

    /// <inheritdoc />
    public T Resolve<T>()
    {
        return GetCurrentContext().Resolve<T>();
    }

    /// <inheritdoc />
    public T TryResolve<T>()
    {
        // Returns the default of T instead of throwing when nothing is registered.
        return GetCurrentContext().TryResolve<T>(out var result) ? result : default;
    }

    private ILifetimeScope GetCurrentContext()
    {
        // Uses the request scope stored in the logical call context by the request filter; outside
        // a request it falls back to the root container, so request-scoped services cannot be
        // resolved there.
        return (CallContext.LogicalGetData(Consts.AutofacScopeLogicalContextKey) as ILifetimeScope) ?? Container;
    }
}
