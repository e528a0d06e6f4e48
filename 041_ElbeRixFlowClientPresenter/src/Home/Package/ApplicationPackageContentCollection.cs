/*
 * Lazily maps the querist's id pairs to either an InboxApp (when the pair's boolean flag is true)
 * or an Application, rebuilding the sequence on each access.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home.Package;

public class ApplicationPackageContentCollection(IApplicationPackageContentQuerist querist)
{
    private readonly IApplicationPackageContentQuerist _querist = querist;

    public IEnumerable<Either<Application, InboxApp>> ApplicationsAndInboxes =>
        _querist.ApplicationAndInboxIds.Select(x => x.Item2
            ? new Either<Application, InboxApp>(new InboxApp(_querist, x.Item1))
            : new Application(_querist, x.Item1));
}
