/*
 * Names the platform a client runs on: Android, iOS or web.
 */
namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public enum DeviceKind
    {        
        Android,
        Ios,
        Web
    }
}
