/*
 * Lets callers branch on the app state: no design, an emergency server contact, or a runtime
 * session.
 */
using System;
using ElbeRix.Flow.Client.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public interface IApplicationStateReader
    {
        T Match<T>(Func<T> noDesign, Func<FlowServerContact, T> emergency, Func<RuntimeSession, T> runtime);
    }
}
