using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Home;

/// <summary>
/// An app the user marked as favorite (FavoriteApp.cs holds the favorites list built on a newer home
/// querist, which no folder implements; this is the reference the contextual menu takes).
/// </summary>
public record FavoriteApp(ApplicationPackageId PackageId, AppId AppId, AppArchitectureType ArchitectureType);
