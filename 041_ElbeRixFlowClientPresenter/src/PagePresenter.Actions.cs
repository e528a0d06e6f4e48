/*
 * Gives page presenters a UI thread runner and, optionally, a presenter action factory, and builds
 * their actions through that factory. A presenter made with only the runner has no factory, so
 * every CreateAction or CreateCoalescingAction call on it throws. The two virtual hooks let
 * subclasses react when a view enrols or leaves.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter;

/// <summary>
/// Page presenters built with a UI thread runner and a presenter action factory: posts to the view
/// run on the UI thread, actions come from the factory, and subclasses hear when a view enrols.
/// </summary>
public abstract partial class PagePresenter<TView>
{
    private readonly IUIThreadRunner _uiThreadRunner;
    /// <summary>
    /// Stays null when the runner-only constructor is used.
    /// </summary>
    private readonly PresenterActionFactory _presenterActionFactory;

    /// <summary>
    /// Also runs the parameterless constructor first; presenters made this way cannot create
    /// actions.
    /// </summary>
    protected PagePresenter(IUIThreadRunner uiThreadRunner) : this()
    {
        _uiThreadRunner = uiThreadRunner;
    }

    protected PagePresenter(IUIThreadRunner uiThreadRunner, PresenterActionFactory presenterActionFactory) : this()
    {
        _uiThreadRunner = uiThreadRunner;
        _presenterActionFactory = presenterActionFactory;
    }

    /// <summary>
    /// Throws InvalidOperationException instead of returning null, so a missing factory shows up at
    /// the first action created rather than as a null reference later.
    /// </summary>
    protected PresenterActionFactory PresenterActionFactory =>
        _presenterActionFactory ?? throw new InvalidOperationException("This presenter does not support presenter actions.");

    /// <summary>
    /// Each overload passes the delegate and its policies unchanged to the factory; the
    /// Task-returning and plain delegate forms are both accepted, with zero, one or two arguments.
    /// </summary>
    protected IPresenterAction CreateAction(Func<Task> execute, params IPresenterActionPolicy[] policies) =>
        PresenterActionFactory.Create(execute, policies);

    protected IPresenterAction CreateAction(Action execute, params IPresenterActionPolicy[] policies) =>
        PresenterActionFactory.Create(execute, policies);

    protected IPresenterAction<T> CreateAction<T>(Func<T, Task> execute, params IPresenterActionPolicy[] policies) =>
        PresenterActionFactory.Create(execute, policies);

    protected IPresenterAction<T> CreateAction<T>(Action<T> execute, params IPresenterActionPolicy[] policies) =>
        PresenterActionFactory.Create(execute, policies);

    protected IPresenterAction<T1, T2> CreateAction<T1, T2>(Func<T1, T2, Task> execute, params IPresenterActionPolicy[] policies) =>
        PresenterActionFactory.Create(execute, policies);

    protected IPresenterAction<T1, T2> CreateAction<T1, T2>(Action<T1, T2> execute, params IPresenterActionPolicy[] policies) =>
        PresenterActionFactory.Create(execute, policies);

    /// <summary>
    /// These go to the factory's CreateCoalescing rather than Create, for one-argument delegates
    /// only.
    /// </summary>
    protected IPresenterAction<T> CreateCoalescingAction<T>(Func<T, Task> execute, params IPresenterActionPolicy[] policies) =>
        PresenterActionFactory.CreateCoalescing(execute, policies);

    protected IPresenterAction<T> CreateCoalescingAction<T>(Action<T> execute, params IPresenterActionPolicy[] policies) =>
        PresenterActionFactory.CreateCoalescing(execute, policies);

    /// <summary>
    /// Empty by default, so subclasses override only the hooks they need.
    /// </summary>
    protected virtual void OnViewEnrolled()
    {
    }

    protected virtual void OnViewUnenrolled()
    {
    }
}
