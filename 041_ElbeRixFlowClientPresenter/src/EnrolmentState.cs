/*
 * One-way enrolment flag: it starts true, BecomeUnenrolled clears it, and no member sets it back.
 */
namespace ElbeRix.Flow.Client.Presenter
{
  public class EnrolmentState
  {
    private volatile bool _isEnrolled = true;
    public bool IsEnrolled { get { return this._isEnrolled; } }

    public void BecomeUnenrolled()
    {
      this._isEnrolled = false;
    }
  }
}
