namespace Client.Glossary;

/// <summary>
/// Identifies a preload resource by the component that supplies it.
/// </summary>
public readonly record struct PreloadResourceId(AppId ComponentId);
