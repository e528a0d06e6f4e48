/*
 * Base class for presenters that attach to a view. Enrol wraps the view together with the UI
 * thread runner and a per-enrolment state, and returns an Unenroller whose callback clears the
 * view again. Subclasses react through OnViewEnrolled and OnViewUnenrolled. The CreateAction
 * helpers all delegate to the optional PresenterActionFactory.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter;

public abstract class ViewPresenter<TView> : IViewPresenter<TView>
{
    private readonly IUIThreadRunner _uiThreadRunner;

    /// <summary>
    /// Starts uninitialized and is set back to that after unenrolment, so any view access between
    /// enrolments goes through the Uninitialized wrapper.
    /// </summary>
    protected IIndirect<TView> View { get; private set; } = Uninitialized.Of<TView>();
    /// <summary>
    /// Replaced on every Enrol, so callbacks from older enrolments can be told apart from the
    /// current one.
    /// </summary>
    private EnrolmentState? _enrolmentState;

    protected ViewPresenter(IUIThreadRunner uiThreadRunner)
    {
        _uiThreadRunner = uiThreadRunner;
    }

    private readonly PresenterActionFactory? _presenterActionFactory;

    protected ViewPresenter(IUIThreadRunner uiThreadRunner, PresenterActionFactory presenterActionFactory) : this(uiThreadRunner)
    {
        _presenterActionFactory = presenterActionFactory;
    }

    protected IPresenterAction CreateAction(Func<Task> execute, params IPresenterActionPolicy[] policies)
    {
        return PresenterActionFactory.Create(execute, policies);
    }

    protected IPresenterAction CreateAction(Action execute, params IPresenterActionPolicy[] policies)
    {
        return PresenterActionFactory.Create(execute, policies);
    }

    protected IPresenterAction<T> CreateAction<T>(Func<T, Task> execute, params IPresenterActionPolicy[] policies)
    {
        return PresenterActionFactory.Create(execute, policies);
    }

    protected IPresenterAction<T> CreateAction<T>(Action<T> execute, params IPresenterActionPolicy[] policies)
    {
        return PresenterActionFactory.Create(execute, policies);
    }

    protected IPresenterAction<T1, T2> CreateAction<T1, T2>(Func<T1, T2, Task> execute, params IPresenterActionPolicy[] policies)
    {
        return PresenterActionFactory.Create(execute, policies);
    }

    protected IPresenterAction<T1, T2> CreateAction<T1, T2>(Action<T1, T2> execute, params IPresenterActionPolicy[] policies)
    {
        return PresenterActionFactory.Create(execute, policies);
    }

    protected IPresenterAction<T> CreateCoalescingAction<T>(Func<T, Task> execute, params IPresenterActionPolicy[] policies)
    {
        return PresenterActionFactory.CreateCoalescing(execute, policies);
    }

    protected IPresenterAction<T> CreateCoalescingAction<T>(Action<T> execute, params IPresenterActionPolicy[] policies)
    {
        return PresenterActionFactory.CreateCoalescing(execute, policies);
    }

    protected IPresenterAction<T1, T2> CreateCoalescingAction<T1, T2>(Func<T1, T2, Task> execute, params IPresenterActionPolicy[] policies)
    {
        return PresenterActionFactory.CreateCoalescing(execute, policies);
    }

    protected IPresenterAction<T1, T2> CreateCoalescingAction<T1, T2>(Action<T1, T2> execute, params IPresenterActionPolicy[] policies)
    {
        return PresenterActionFactory.CreateCoalescing(execute, policies);
    }

    /// <summary>
    /// Only presenters built with the factory constructor can create actions; every CreateAction
    /// helper throws InvalidOperationException otherwise.
    /// </summary>
    protected PresenterActionFactory PresenterActionFactory =>
        _presenterActionFactory ?? throw new InvalidOperationException("This presenter does not support presenter actions.");

    public Unenroller Enrol(TView view)
    {
        var enrolmentState = new EnrolmentState();

        // If an enrolment is still live, it is marked unenrolled and OnViewEnrolled is skipped, so
        // the subclass sees one enrol event for a continuous run of views.
        var wasPreviouslyEnrolled = _enrolmentState?.IsEnrolled == true && _enrolmentState is not null;
        _enrolmentState?.BecomeUnenrolled();

        // The lambda captures the local enrolmentState rather than the field, so each wrapper
        // checks only its own enrolment.
        View = Initialized.Of(view, () => enrolmentState.IsEnrolled == true, _uiThreadRunner);
        _enrolmentState = enrolmentState;

        if (wasPreviouslyEnrolled == false) OnViewEnrolled();
        
        return new Unenroller(enrolmentState, previous =>
        {
            // A callback whose state is no longer current, because a later Enrol replaced it, does
            // nothing, so it cannot clear the newer view or fire OnViewUnenrolled.
            if (ReferenceEquals(_enrolmentState, previous) == false) return;

            OnViewUnenrolled();
            View = Uninitialized.Of<TView>();
        });
    }

    protected virtual void OnViewEnrolled()
    {
    }

    protected virtual void OnViewUnenrolled()
    {
    }
}
