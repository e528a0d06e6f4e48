/*
 * Produces an IClientContext on demand without taking any arguments.
 */
using ElbeRix.Flow.Engine.Context;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public interface IClientContextFactory
{
    IClientContext CreateContext();
}
