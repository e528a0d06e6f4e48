// Stand-in for the Flow server: the calls of Portal v1 (121) the other files do not answer.
using ElbeRix.Flow.Communication.DC.Portal;

public partial class FlowServerState
{
    public object HandlePortalV1(string apiMethod, FlowCall call) => apiMethod switch
    {
        // the users' logins and full names (the news viewer names the authors of comments by them)
        "PortalUsersAccessGetUserLogins" => WithPortalSitting(call, _ => Ok(users.Select(u => new SharedPortalUserLogin { Login = u.Login, FullUserName = u.FullName }).ToList())),
        _ => null
    };
}
