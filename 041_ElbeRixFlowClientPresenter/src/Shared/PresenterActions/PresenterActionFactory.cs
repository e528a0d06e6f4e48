/*
 * Builds presenter actions by wrapping a delegate in a chain of policies and handing the result to
 * one shared runner. Synchronous overloads are adapted to Task-returning ones. Two-argument
 * overloads pack their arguments into a tuple and reuse the one-argument path. Coalescing variants
 * differ from the plain ones only in the action class they construct. CreateInput and
 * CreateInputQueue route input updates through an InputActionQueue that uses the same runner.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

public sealed class PresenterActionFactory
{
    private readonly PresenterActionRunner _runner;

    public PresenterActionFactory(
        IBackgroundTaskRunner backgroundTaskRunner,
        IExceptionCaughtLogger exceptionCaughtLogger)
    {
        // Every action and input queue made by this factory shares this runner, so all of them log
        // errors the same way.
        _runner = new PresenterActionRunner(backgroundTaskRunner, exceptionCaughtLogger);
    }

    internal static IInputUpdateAction<T> CreateInput<T>(
        Func<T, Task> action,
        InputActionQueue inputs,
        bool replacePending,
        params IPresenterActionPolicy[] policies)
    {
        // replacePending is passed straight to the queue; the policies wrap each queued
        // invocation.
        return inputs.Create<T>(argument => InvokeAsync(() => action(argument), policies), replacePending);
    }

    internal InputActionQueue CreateInputQueue(InputUpdates updates) => new(updates, _runner);

    public IPresenterAction Create(Action action, params IPresenterActionPolicy[] policies)
    {
        return Create(() =>
        {
            action();
            return Task.CompletedTask;
        }, policies);
    }

    /// <summary>
    /// Without an argument the policy chain is composed once, here. The overloads that take
    /// arguments compose it again on every call, because each call captures a new argument.
    /// </summary>
    public IPresenterAction Create(Func<Task> action, params IPresenterActionPolicy[] policies)
    {
        return new PresenterAction(Compose(action, policies), _runner);
    }

    public IPresenterAction<T> Create<T>(Action<T> action, params IPresenterActionPolicy[] policies)
    {
        return Create<T>(argument =>
        {
            action(argument);
            return Task.CompletedTask;
        }, policies);
    }

    public IPresenterAction<T> Create<T>(Func<T, Task> action, params IPresenterActionPolicy[] policies)
    {
        return new PresenterAction<T>(argument => InvokeAsync(() => action(argument), policies), _runner);
    }

    public IPresenterAction<T1, T2> Create<T1, T2>(Action<T1, T2> action, params IPresenterActionPolicy[] policies)
    {
        return Create<T1, T2>((argument1, argument2) =>
        {
            action(argument1, argument2);
            return Task.CompletedTask;
        }, policies);
    }

    public IPresenterAction<T1, T2> Create<T1, T2>(Func<T1, T2, Task> action, params IPresenterActionPolicy[] policies)
    {
        // The tuple lets the one-argument machinery, including its policies, serve two arguments.
        // TwoArgumentPresenterAction adapts the calls back.
        return new TwoArgumentPresenterAction<T1, T2>(Create<(T1 Argument1, T2 Argument2)>(
            arguments => action(arguments.Argument1, arguments.Argument2),
            policies));
    }

    public IPresenterAction<T> CreateCoalescing<T>(Action<T> action, params IPresenterActionPolicy[] policies)
    {
        return CreateCoalescing<T>(argument =>
        {
            action(argument);
            return Task.CompletedTask;
        }, policies);
    }

    public IPresenterAction<T> CreateCoalescing<T>(Func<T, Task> action, params IPresenterActionPolicy[] policies)
    {
        return new CoalescingPresenterAction<T>(argument => InvokeAsync(() => action(argument), policies), _runner);
    }

    public IPresenterAction<T1, T2> CreateCoalescing<T1, T2>(Action<T1, T2> action, params IPresenterActionPolicy[] policies)
    {
        return CreateCoalescing<T1, T2>((argument1, argument2) =>
        {
            action(argument1, argument2);
            return Task.CompletedTask;
        }, policies);
    }

    public IPresenterAction<T1, T2> CreateCoalescing<T1, T2>(
        Func<T1, T2, Task> action,
        params IPresenterActionPolicy[] policies)
    {
        return new TwoArgumentPresenterAction<T1, T2>(CreateCoalescing<(T1 Argument1, T2 Argument2)>(
            arguments => action(arguments.Argument1, arguments.Argument2),
            policies));
    }

    /// <summary>
    /// The chain is composed on each invocation, so it is rebuilt for every argument.
    /// </summary>
    private static Task InvokeAsync(Func<Task> action, IPresenterActionPolicy[] policies)
    {
        return Compose(action, policies)();
    }

    /// <summary>
    /// The first policy ends up outermost. For example, with [Busy, Mutex] the loop wraps Mutex
    /// around the action and then Busy around that, so Busy runs first and can skip everything. An
    /// empty array returns the action unchanged.
    /// </summary>
    private static Func<Task> Compose(Func<Task> action, IPresenterActionPolicy[] policies)
    {
        for (int policyIndex = policies.Length - 1; policyIndex >= 0; policyIndex--)
        {
            IPresenterActionPolicy policy = policies[policyIndex];
            // Copying into a fresh local is required. If the lambda captured the action variable
            // itself, it would see the final reassigned value and call itself without end.
            Func<Task> next = action;
            action = () => policy.InvokeAsync(next);
        }

        return action;
    }
}
