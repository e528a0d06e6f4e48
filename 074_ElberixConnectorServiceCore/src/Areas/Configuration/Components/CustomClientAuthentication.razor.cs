/*
 * Lets the user pick how a client authenticates (none, basic, or OAuth2 with client or password
 * credentials) and writes the choice back to the bound Item when the dialog is confirmed.
 * OnParametersSetAsync turns Item's current authentication object into the two selection numbers
 * and keeps that object for editing. OK checks the input, turns the selections back into an
 * authentication object on Item, fills in a default Name if it is blank, and closes the dialog
 * with true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Syncfusion.Blazor.Inputs;
using System.Threading.Tasks;
using System;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model.Authentication;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Components;

public partial class CustomClientAuthentication
{
    #region Fields

    /// <summary>
    /// Main choice: 1 is none, 2 is basic, 3 is OAuth2.
    /// </summary>
    private int dtauthSelection;
    /// <summary>
    /// OAuth2 sub-choice, read only when dtauthSelection is 3: 2 is client credentials, 3 is
    /// password credentials.
    /// </summary>
    private int dtoauthselection;
    private SfTextBox userTextBox;
    private SfTextBox nameTextBox;
    /// <summary>
    /// The form edits these objects, so an existing instance taken from Item is changed in place.
    /// </summary>
    private BasicAuthentication dtuiBasicAuthentication = new BasicAuthentication();
    private ClientCredentials dtuiClientCredentials = new ClientCredentials();
    private PasswordCredentials dtuiPasswordCredentials = new PasswordCredentials();
    #endregion

    #region Properties

    [Inject]
    private DialogService DialogService { get; set; }

    [Parameter]
    public CustomClientAuthenticationBase Item { get; set; }

    [Parameter]
    public bool EnableClientCredentials { get; set; }

    [Parameter]
    public bool IsShownInDialog { get; set; } = true;
    #endregion

    #region Protected Functions

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // A null value and a NoAuthentication value both select 1. A type that matches no case
        // leaves the earlier selections as they were.
        if (Item.ClientAuthentication is null)
        {
            dtauthSelection = 1;
        }
        else
        {
            switch (Item.ClientAuthentication)
            {
                case NoAuthentication:
                    dtauthSelection = 1;
                    break;

                case BasicAuthentication basicAuthentication:
                    dtauthSelection = 2;
                    dtuiBasicAuthentication = basicAuthentication;
                    break;

                case ClientCredentials clientCredentials:
                    dtauthSelection = 3;
                    dtoauthselection = 2;
                    dtuiClientCredentials = clientCredentials;
                    break;

                case PasswordCredentials passwordCredentials:
                    dtauthSelection = 3;
                    dtoauthselection = 3;
                    dtuiPasswordCredentials = passwordCredentials;
                    break;
            }
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        if (firstRender)
        {
            // nameTextBox must already be bound by the first render, because it is used here
            // without a check.
            await nameTextBox.FocusAsync();
        }
    }

    private async Task OK(MouseEventArgs obj)
    {
        if (Item is UserBased userBased && string.IsNullOrWhiteSpace(userBased.Username))
        {
            // Abort makes Confirm return false, which closes the dialog with false. Any other
            // answer keeps the dialog open and moves focus to the user box.
            var result = await DialogService.Confirm("No user specified", "Incomplete", new ConfirmOptions() { OkButtonText = "OK", CancelButtonText = "Abort" });
            if (result == false)
            {
                DialogService.Close(false);
            }
            await userTextBox.FocusAsync();
            return;
        }

        if (dtauthSelection == 2)
        {
            Item.ClientAuthentication = dtuiBasicAuthentication;
        }
        else if (dtauthSelection == 3)
        {
            if(dtoauthselection == 2)
            {
                Item.ClientAuthentication = dtuiClientCredentials;
            }

            // If the owner has not enabled client credentials, OAuth2 must use password
            // credentials. Choosing the cancel button switches the sub-choice to 3. Either way the
            // dialog stays open, so the user must press OK again.
            if (!EnableClientCredentials && dtoauthselection != 3)
            {
                var result = await DialogService.Confirm("Invalid OAuth2 setup", "Incomplete", new ConfirmOptions() { OkButtonText = "OK", CancelButtonText = "Right, I want Password Credentials" });
                if (result == false)
                {
                    dtoauthselection = 3;
                }
                return;
            }

            if (dtoauthselection == 3)
            {
                Item.ClientAuthentication = dtuiPasswordCredentials;
            }
        }
        else
        {
            Item.ClientAuthentication = new NoAuthentication();
        }

        // A blank Name gets a default text that depends on whether Item is ClientTypeBased.
        if (string.IsNullOrWhiteSpace(Item.Name))
        {
            if (Item is ClientTypeBased)
            {
                Item.Name = "Used when client is test bench in Flow Studio";
            }
            else
            {
                Item.Name = "Used when specific machine user runs workflow";
            }
        }

        DialogService.Close(true);
    }
    #endregion
}
