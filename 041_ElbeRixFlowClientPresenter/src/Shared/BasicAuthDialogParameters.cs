/*
 * Immutable texts and a prefilled username for a username-and-password prompt.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared;

public record BasicAuthDialogParameters(
    string Title,
    string DefaultUsername,
    string UsernameLabel,
    string PasswordLabel,
    string SubmitText,
    string CancelText
);
