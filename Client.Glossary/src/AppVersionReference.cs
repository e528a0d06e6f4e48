namespace Client.Glossary;

/// <summary>
/// Points at one version of one app; equal when both parts are equal.
/// </summary>
public readonly record struct AppVersionReference(AppId AppId, AppVersion AppVersion);
