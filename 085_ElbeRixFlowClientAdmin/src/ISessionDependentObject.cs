/*
 * Lets an object receive an admin session, react to its end, and release its dependencies.
 */
namespace ElbeRix.Flow.Client.Admin
{
  public interface ISessionDependentObject
  {
    void ProvideSession(IAdminSession adminSession);

    void SessionEnded(bool hard);

    bool TryUnloadSessionDependencies();
  }
}
