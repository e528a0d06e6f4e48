namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public interface ITaskCalendarInfo
{

}
