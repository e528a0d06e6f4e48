/*
 * Carries what is needed to open an app's context menu; the search variant also carries the
 * package.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Home;

public record OpenContextMenuParameters(AppId AppId, AppArchitectureType ArchitectureType);

public record OpenSearchContextMenuParameters(AppId AppId
    , ApplicationPackageId ApplicationPackageId
    , AppArchitectureType ArchitectureType) : OpenContextMenuParameters(AppId, ArchitectureType);
