namespace ElbeRix.Flow.Client.Presenter
{
  using System;
  using System.Collections.Generic;
  using System.Threading.Tasks;

  public abstract partial class PagePresenter<TView> : IPagePresenter<TView>
  {
    private readonly List<TaskCompletionSource<bool>> _tasks = new List<TaskCompletionSource<bool>>();

    protected PagePresenter()
    {
      this.View = Uninitialized.Of<TView>();
    }

    // provides access to the object implementing the IView interface after the Enrol method has been called.
    protected IIndirect<TView> View { get; private set; }


    /// <summary>
    /// Callers arriving before Enrol wait in _tasks. If a waiter is released with false, it waits
    /// again.
    /// </summary>
    internal async Task<bool> EnsureView()
    {
      if ( this.View.IsInitialized() )
        return true;

      var source = new TaskCompletionSource<bool>();
      this._tasks.Add(source);
      // wait until view is set
      var lateSetSuccessful = await source.Task;
      return !lateSetSuccessful ? await this.EnsureView() : this.View.IsInitialized();
    }

    /// <summary>
    ///   Entry method to get an instance of a page presenter into the system.
    ///   Call this method with a valid UI element in order to kick off the presenter's behavior.
    /// </summary>
    /// <param name="view">The UI element that interacts with the user.</param>
    public Unenroller Enrol(TView view)
    {
      var state = new EnrolmentState();

      // Each Enrol gets a fresh state, so an Unenroller from an earlier Enrol cannot invalidate
      // this view.
      this.View = _uiThreadRunner == null
        ? Initialized.Of(view, () => state.IsEnrolled)
        : Initialized.Of(view, () => state.IsEnrolled, _uiThreadRunner);

      // call all listeners and remove them
      this._tasks.ForEach(t => t.TrySetResult(this.View.IsInitialized()));
      // Cleared so a later Enrol does not touch sources that are already completed.
      this._tasks.Clear();
      this.OnViewEnrolled();

      return new Unenroller(state, _ => this.OnViewUnenrolled());
    }
  }
}
