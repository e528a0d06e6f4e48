namespace ElbeRix.Flow.Client.Presenter
{
  /// <summary>
  ///   Enables early unenrolment of the presenter.
  /// </summary>
  public class Unenroller
  {
    /// <summary>
    /// The constructor is internal, so only Enrol hands these out, each bound to its own state.
    /// </summary>
    internal Unenroller(EnrolmentState state)
    {
      this.State = state;
    }

    internal Unenroller(EnrolmentState state, Action<EnrolmentState> onUnenrolled) : this(state)
    {
      this.OnUnenrolled = onUnenrolled;
    }

    private Action<EnrolmentState> OnUnenrolled { get; }

    private EnrolmentState State { get; }

    /// <summary>
    ///   Fires early unenrolment of the presenter.
    /// </summary>
    public void Unenrol()
    {
      // This is permanent: the state never returns to enrolled, and posts to that view stop
      // running.
      this.OnUnenrolled?.Invoke(this.State);
      this.State.BecomeUnenrolled();
    }
  }
}
