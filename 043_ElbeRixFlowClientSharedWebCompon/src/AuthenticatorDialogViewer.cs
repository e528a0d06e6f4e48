using MudBlazor;

namespace ElbeRix.Flow.Client.SharedWebComponents;

/// <summary>
/// Asks the user to sign in again when the sign-in has ended, then runs the login it is given.
/// </summary>
public class AuthenticatorDialogViewer(IDialogService dialogService)
{
    public async Task<T> Show<T>(Func<Task<T>> login)
    {
        await dialogService.ShowMessageBox("Sign in", "Your sign-in has ended. Sign in again to go on.", yesText: "Sign in");
        return await login();
    }
}
