namespace Client.Glossary;

/// <summary>
/// Points at one version of one app as delivered in one application package.
/// </summary>
public readonly record struct AppVersionPackageReference(AppId AppId, AppVersion AppVersion, ApplicationPackageId PackageId);
