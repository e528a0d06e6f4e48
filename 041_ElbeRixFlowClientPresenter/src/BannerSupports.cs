/*
 * Flag set of banner capabilities; Inbox is the only flag besides None.
 */
namespace ElbeRix.Flow.Client.Presenter;

[Flags]
public enum BannerSupports
{
    None = 0,
    Inbox = 1
}
