namespace Client.Glossary;

/// <summary>
/// How an app is built and started; Navigational apps run through the nav app engine.
/// </summary>
public enum AppArchitectureType
{
    Unknown,
    Default,
    Navigational
}
