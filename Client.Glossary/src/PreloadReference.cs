namespace Client.Glossary;

/// <summary>
/// Points at a preloaded (offline) data resource by the component that supplies it.
/// </summary>
public readonly record struct PreloadReference(AppId ComponentId);
