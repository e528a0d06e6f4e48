/*
 * Read-only description of one application: package and app ids, display texts, icon and hex
 * color, and paused and favorite flags.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Home;

public interface IApplication
{
    ApplicationPackageId PackageId { get; }

    AppId Id { get; }

    string Title { get; }

    string VersionNumber { get; }

    string Description { get; }

    string ApplicationPackageTitle { get; }

    string Icon { get; }

    string HexColor { get; }

    bool IsPaused { get; }
    bool IsFavorized { get; }
}
