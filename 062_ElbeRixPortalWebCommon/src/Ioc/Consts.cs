namespace ElbeRix.Portal.Web.Common.Ioc;

/// <summary>
/// Only one key is defined here; the adapter and the filters must read and write the same value.
/// </summary>
public static class Consts
{
    /// <summary>
    /// Ключ для хранения <see cref="Autofac.ILifetimeScope"/> в <see cref="System.Runtime.Remoting.Messaging.CallContext"/>
    /// </summary>
    public const string AutofacScopeLogicalContextKey = "ElbeRix.Portal.Ioc.AutofacScope";
}
