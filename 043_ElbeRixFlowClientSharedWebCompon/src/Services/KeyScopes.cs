namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

/// <summary>
/// The order in which key listeners are asked (KeyEventService asks the highest first): pages
/// at 1, dialogs above them.
/// </summary>
public static class KeyScopes
{
    public const int Inbox = 2;
}
