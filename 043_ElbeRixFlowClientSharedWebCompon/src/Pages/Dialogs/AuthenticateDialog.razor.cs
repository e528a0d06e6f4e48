/*
 * A modal dialog asks the user to sign in again after being logged out, and its markup is built in
 * code. The reauthenticate button runs the supplied Authenticate delegate, hands the result to
 * AuthenticateCompletionSource and then closes the dialog. Cancel instead completes that source
 * with a failure. Both paths close the dialog with Ok(true), so a caller learns the outcome by
 * awaiting the completion source's task. While authentication runs, _processing disables both
 * buttons and shows a spinner.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs;

public class AuthenticateDialog : ComponentBase
{
    [CascadingParameter] public MudDialogInstance? MudDialog { get; set; }

    [Parameter] public Func<Task<IEither<OidcLoginResult, OidcLoginFailure>>>? Authenticate { get; set; }

    /// <summary>
    /// The caller awaits this source's task. TrySetResult is used, so any later completion attempt
    /// is ignored instead of throwing.
    /// </summary>
    [Parameter] public TaskCompletionSource<IEither<OidcLoginResult, OidcLoginFailure>>? AuthenticateCompletionSource { get; set; }

    /// <summary>
    /// This flag is set before the delegate is awaited and is never cleared, because the dialog
    /// closes once authentication returns.
    /// </summary>
    private bool _processing;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddComponentParameter(1, "DefaultFocus", DefaultFocus.LastChild);
        builder.AddAttribute(2, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(3);
            content.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(5, GetMessage())));
            content.CloseComponent();
        }));
        builder.AddAttribute(6, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(7);
            actions.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CallAuthenticate));
            actions.AddComponentParameter(9, "Variant", Variant.Filled);
            actions.AddComponentParameter(10, "Color", Color.Primary);
            actions.AddComponentParameter(11, "Disabled", _processing);
            actions.AddAttribute(12, "ChildContent", (RenderFragment)(button =>
            {
                // This is re-evaluated on each render. Blazor renders after the click handler
                // first yields at its await, so the spinner and "AUTHENTICATING" label show for as
                // long as Authenticate is pending.
                if (_processing)
                {
                    button.OpenComponent<MudProgressCircular>(13);
                    button.AddComponentParameter(14, "Class", "ms-n1");
                    button.AddComponentParameter(15, "Size", Size.Small);
                    button.AddComponentParameter(16, "Indeterminate", true);
                    button.CloseComponent();
                    button.OpenComponent<MudText>(17);
                    button.AddComponentParameter(18, "Class", "ms-2");
                    button.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddContent(20, "AUTHENTICATING")));
                    button.CloseComponent();
                    return;
                }
                button.OpenComponent<MudText>(21);
                button.AddAttribute(22, "ChildContent", (RenderFragment)(text => text.AddContent(23, "REAUTHENTICATE")));
                button.CloseComponent();
            }));
            actions.CloseComponent();
            actions.OpenComponent<MudButton>(24);
            actions.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            actions.AddComponentParameter(26, "Variant", Variant.Outlined);
            actions.AddComponentParameter(27, "Color", Color.Primary);
            actions.AddComponentParameter(28, "Disabled", _processing);
            actions.AddAttribute(29, "ChildContent", (RenderFragment)(button => button.AddContent(30, "CANCEL")));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnAfterRender(bool firstRender)
    {
        // The style only needs to be applied once. A z-index of 2001 raises the dialog above
        // elements stacked lower, and StateHasChanged re-renders the instance so the attribute
        // takes effect.
        if (!firstRender) return;
        MudDialog!.UserAttributes = new Dictionary<string, object>(new List<KeyValuePair<string, object>>
        {
            new("style", "z-index:2001" )
        });
        MudDialog.StateHasChanged();
    }

    private async Task CallAuthenticate()
    {
        _processing = true;
        var authenticationResult = await Authenticate!();
        AuthenticateCompletionSource!.TrySetResult(authenticationResult);
        // The result is Ok(true) whether login succeeded or failed, because the real outcome
        // already went to the completion source.
        MudDialog!.Close(DialogResult.Ok(true));
    }

    private static string GetMessage()
    {
        return "You have been logged out, you need to re-authenticate.";
    }

    private void Cancel()
    {
        // The cancellation is reported through the same Either type as a real login failure, so
        // the awaiting caller can handle both in one way.
        AuthenticateCompletionSource!.TrySetResult(
            new Either<OidcLoginResult, OidcLoginFailure>(
                new OidcLoginFailure("User canceled re-authentication")));
        MudDialog!.Close(DialogResult.Ok(true));
    }
}
