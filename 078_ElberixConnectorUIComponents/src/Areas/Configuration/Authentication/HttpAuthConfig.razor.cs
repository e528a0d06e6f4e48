/*
 * Lets the user pick how an HTTP client authenticates (none, basic, OAuth2 with three grant types,
 * or OpenId) and shows the matching editor. Each choice is a boolean flag whose setter, when set
 * true, points clientAuthentication at one of six locally held model objects. OnParametersSetAsync
 * works the other way: it clears the flags, sets the one matching the incoming
 * ClientAuthentication's runtime type and adopts that instance. BuildRenderTree draws button
 * groups bound to those flags, filtered by the AuthTypes and OAuth2Modes bit masks, then the
 * editor for the chosen kind, and CurrentlySelectedAuthentication reads the flags back into a
 * model.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Shared.Configuration.Model.Authentication;

using Syncfusion.Blazor.SplitButtons;

namespace Elberix.Connector.UI.Components.Areas.Configuration.Authentication;

public class HttpAuthConfig : ComponentBase
{
    /// <summary>
    /// Bits choosing which grant buttons appear; combine with |, e.g. AuthorizationCode |
    /// PasswordCredentials = 5 shows those two.
    /// </summary>
    [Flags]
    public enum OAuth2Mode
    {
        AuthorizationCode = 1,
        ClientCredentials = 2,
        PasswordCredentials = 4
    }

    /// <summary>
    /// None is 1 rather than 0, so HasFlag(None) tests a real bit; an AuthTypes of 0 shows no
    /// buttons, and Basic | OAuth2 = 6 shows only those two.
    /// </summary>
    [Flags]
    public enum AuthTypesEnabled
    {
        None = 1,
        Basic = 2,
        OAuth2 = 4,
        OpenId = 8
    }

    /// <summary>
    /// One model per kind is kept, so switching between kinds keeps each kind's entered values
    /// instead of starting blank.
    /// </summary>
    private NoAuthentication noAuthentication = new NoAuthentication();
    private AuthorizationCode authorizationCode = new AuthorizationCode();
    private Elberix.Connector.Shared.Configuration.Model.Authentication.BasicAuthentication basicAuthentication = new Elberix.Connector.Shared.Configuration.Model.Authentication.BasicAuthentication();
    private PasswordCredentials passwordCredentials = new PasswordCredentials();
    private ClientCredentials clientCredentials = new ClientCredentials();
    private OpenIdAuthentication openIdAuthentication = new OpenIdAuthentication();

    /// <summary>
    /// Only decides whether the OAuth2 section renders; it is tied to no model, so toggling it
    /// leaves clientAuthentication unchanged.
    /// </summary>
    private bool oAuth2Selected = false;

    /// <summary>
    /// Backing field of ClientAuthentication, also reassigned by the selection setters, so reading
    /// the parameter after a click returns the chosen model.
    /// </summary>
    private IClientAuthentication clientAuthentication;

    [Parameter]
    public IClientAuthentication ClientAuthentication
    {
        get => clientAuthentication;
        set
        {
            clientAuthentication = value;
        }
    }

    /// <summary>
    /// Checks flags in a fixed order, so if several are true the earliest wins, e.g. Basic over any
    /// OAuth2 grant; returns null when none is set, including when only oAuth2Selected is true
    /// without a grant.
    /// </summary>
    public IClientAuthentication CurrentlySelectedAuthentication
    {
        get
        {
            if (NoAuthSelected)
            {
                return noAuthentication;
            }
            else if (BasicAuthSelected)
            {
                return basicAuthentication;
            }
            else if (OpenIdSelected)
            {
                return openIdAuthentication;
            }
            else if (OAuth2AuthorizationCodeSelected)
            {
                return authorizationCode;
            }
            else if (OAuth2ClientCredentialsSelected)
            {
                return clientCredentials;
            }
            else if (OAuth2PasswordCredentialsSelected)
            {
                return passwordCredentials;
            }
            else
            {
                return null;
            }
        }
    }

    [Parameter]
    public OAuth2Mode OAuth2Modes { get; set; }

    [Parameter]
    public AuthTypesEnabled AuthTypes { get; set; }

    private bool noAuthSelected = false;
    /// <summary>
    /// Setting true also switches clientAuthentication; setting false leaves it and the sibling
    /// flags untouched, and the five setters below follow the same pattern.
    /// </summary>
    private bool NoAuthSelected
    {
        get => noAuthSelected;
        set
        {
            noAuthSelected = value;

            if (value)
            {
                clientAuthentication = noAuthentication;
            }
        }
    }

    private bool basicAuthSelected = false;
    private bool BasicAuthSelected
    {
        get => basicAuthSelected;
        set
        {
            basicAuthSelected = value;

            if (value)
            {
                clientAuthentication = basicAuthentication;
            }
        }
    }

    private bool openIdSelected = false;
    private bool OpenIdSelected
    {
        get => openIdSelected;
        set
        {
            openIdSelected = value;

            if (value)
            {
                clientAuthentication = openIdAuthentication;
            }
        }
    }

    private bool oAuth2AuthorizationCodeSelected = false;
    private bool OAuth2AuthorizationCodeSelected
    {
        get => oAuth2AuthorizationCodeSelected;
        set
        {
            oAuth2AuthorizationCodeSelected = value;

            if (value)
            {
                clientAuthentication = authorizationCode;
            }
        }
    }

    private bool oAuth2ClientCredentialsSelected = false;
    private bool OAuth2ClientCredentialsSelected
    {
        get => oAuth2ClientCredentialsSelected;
        set
        {
            oAuth2ClientCredentialsSelected = value;

            if (value)
            {
                clientAuthentication = clientCredentials;
            }
        }
    }

    private bool oAuth2PasswordCredentialsSelected = false;
    private bool OAuth2PasswordCredentialsSelected
    {
        get => oAuth2PasswordCredentialsSelected;
        set
        {
            oAuth2PasswordCredentialsSelected = value;

            if (value)
            {
                clientAuthentication = passwordCredentials;
            }
        }
    }

    /// <summary>
    /// Runs on every parameter update; with a null ClientAuthentication nothing is cleared or
    /// matched, so the previous selection stays.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // Flags are cleared before a model is mapped, so only the incoming kind's flag stays true.
        if (clientAuthentication != null)
        {
            // Backing fields are written directly so that clearing does not run the setters and
            // reassign clientAuthentication.
            oAuth2Selected = false;
            noAuthSelected = basicAuthSelected = openIdSelected = false;
            oAuth2AuthorizationCodeSelected = oAuth2ClientCredentialsSelected = oAuth2PasswordCredentialsSelected = false;
        }

        switch (clientAuthentication)
        {
            case NoAuthentication noAuth:
                // Sets the flag through the property, then stores the incoming instance so the
                // editor rendered below works on the caller's object.
                NoAuthSelected = true;
                noAuthentication = noAuth;
                break;
            case Elberix.Connector.Shared.Configuration.Model.Authentication.BasicAuthentication basicAuth:
                BasicAuthSelected = true;
                basicAuthentication = basicAuth;
                break;

            case AuthorizationCode authoCode:
                // Grants need both the section flag and the grant flag, so both button groups show
                // the selection.
                oAuth2Selected = true;
                OAuth2AuthorizationCodeSelected = true;
                authorizationCode = authoCode;
                break;

            case PasswordCredentials credentials:
                oAuth2Selected = true;
                OAuth2PasswordCredentialsSelected = true;
                this.passwordCredentials = credentials;
                break;

            case ClientCredentials clientCreds:
                oAuth2Selected = true;
                OAuth2ClientCredentialsSelected = true;
                clientCredentials = clientCreds;
                break;

            // OpenId has no editor, so only its flag is set and the incoming instance is not
            // stored.
            case OpenIdAuthentication _:
                OpenIdSelected = true;
                break;
        }

        // Requests a re-render once the flags have changed, dispatched through the renderer's
        // synchronization context.
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Optional extra content placed right after the password-credentials editor; null adds
    /// nothing.
    /// </summary>
    [Parameter]
    public RenderFragment? PostInputSectionPasswordCredentials { get; set; } = null;

    [Parameter]
    public RenderFragment? PostInputSectionAuthorizationCode { get; set; } = null;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfButtonGroup>(0);
        builder.AddComponentParameter(1, "CssClass", "e-outline");
        builder.AddComponentParameter(2, "Mode", SelectionMode.Single);
        // The fragment runs during rendering, so each button reflects the current flag values, and
        // clicks write back through the lambdas.
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(group =>
        {
            if (AuthTypes.HasFlag(AuthTypesEnabled.None))
            {
                AddSelectionButton(group, 4, NoAuthSelected, value => NoAuthSelected = value, "None");
            }
            if (AuthTypes.HasFlag(AuthTypesEnabled.Basic))
            {
                AddSelectionButton(group, 5, BasicAuthSelected, value => BasicAuthSelected = value, "Basic auth");
            }
            if (AuthTypes.HasFlag(AuthTypesEnabled.OAuth2))
            {
                AddSelectionButton(group, 6, oAuth2Selected, value => oAuth2Selected = value, "OAuth2");
            }
            if (AuthTypes.HasFlag(AuthTypesEnabled.OpenId))
            {
                AddSelectionButton(group, 7, OpenIdSelected, value => OpenIdSelected = value, "OpenId");
            }
        }));
        builder.CloseComponent();

        // Only one top-level editor shows; unlike CurrentlySelectedAuthentication, this chain
        // tests oAuth2Selected before OpenId.
        if (NoAuthSelected)
        {
            builder.AddMarkupContent(10, "<p>No authentication will be used</p>\r\n    <br>");
        }
        else if (BasicAuthSelected)
        {
            builder.OpenComponent<BasicAuthentication>(11);
            // Passes the held instance so the child's edits write into it directly.
            builder.AddComponentParameter(12, "BasicAuth", basicAuthentication);
            builder.CloseComponent();
            builder.AddMarkupContent(13, "\r\n    <br>\r\n    <b>Leave username empty to get username and password from Flow user executing the workflow</b>\r\n    <br>");
        }
        else if (oAuth2Selected)
        {
            builder.AddMarkupContent(20, "<br>\r\n    <br>\r\n    ");
            builder.OpenComponent<SfButtonGroup>(21);
            builder.AddComponentParameter(22, "CssClass", "e-outline");
            builder.AddComponentParameter(23, "Mode", SelectionMode.Single);
            builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(group =>
            {
                // Grant buttons are filtered by OAuth2Modes just as top-level ones are by
                // AuthTypes; an OAuth2Modes of 0 shows the section with no grant buttons.
                if (OAuth2Modes.HasFlag(OAuth2Mode.AuthorizationCode))
                {
                    AddSelectionButton(group, 25, OAuth2AuthorizationCodeSelected, value => OAuth2AuthorizationCodeSelected = value, "Authorization Code");
                }
                if (OAuth2Modes.HasFlag(OAuth2Mode.ClientCredentials))
                {
                    AddSelectionButton(group, 26, OAuth2ClientCredentialsSelected, value => OAuth2ClientCredentialsSelected = value, "Client Credentials");
                }
                if (OAuth2Modes.HasFlag(OAuth2Mode.PasswordCredentials))
                {
                    AddSelectionButton(group, 27, OAuth2PasswordCredentialsSelected, value => OAuth2PasswordCredentialsSelected = value, "Password Credentials");
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(28, "<br>");

            // Independent weltador rather than else-if, so every grant flag left true renders its
            // editor.
            if (OAuth2AuthorizationCodeSelected)
            {
                builder.OpenComponent<OAuth2AuthorizationCode>(29);
                builder.AddComponentParameter(30, "AuthorizationCode", authorizationCode);
                builder.CloseComponent();

                if (PostInputSectionAuthorizationCode != null)
                {
                    builder.AddContent(31, PostInputSectionAuthorizationCode);
                }
            }

            // Client credentials gets no post-input fragment, unlike the other two grants.
            if (OAuth2ClientCredentialsSelected)
            {
                builder.OpenComponent<OAuth2ClientCredentials>(32);
                builder.AddComponentParameter(33, "ClientCredentials", clientCredentials);
                builder.CloseComponent();
            }

            if (OAuth2PasswordCredentialsSelected)
            {
                builder.OpenComponent<OAuth2PasswordCredentials>(35);
                builder.AddComponentParameter(36, "PasswordCredentials", passwordCredentials);
                builder.CloseComponent();

                if (PostInputSectionPasswordCredentials != null)
                {
                    builder.AddContent(37, PostInputSectionPasswordCredentials);
                }

                builder.AddMarkupContent(38, "<br>\r\n        <b>Leave username empty to get username and password from Flow user executing the workflow</b>\r\n        <br>\r\n        <br>");
            }
        }
        else if (OpenIdSelected)
        {
            // OpenId shows a note only; no settings are edited here.
            builder.AddMarkupContent(40, "<br>\r\n    <p>\r\n        Token from OpenId Connect will be used.\r\n    </p>");
        }
    }

    /// <summary>
    /// Wraps one toggle button in a region so its inner sequence numbers 0–3 are scoped to it and
    /// don't collide with the caller's, while the outer sequence keeps each button's identity
    /// stable when others are filtered out.
    /// </summary>
    private void AddSelectionButton(RenderTreeBuilder builder, int sequence, bool selected, Action<bool> selectedChanged, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<ButtonGroupButton>(0);
        builder.AddComponentParameter(1, "Selected", selected);
        // Every caller passes a lambda that assigns a flag; the EventCallback, bound to this
        // component, re-renders it after the lambda runs.
        builder.AddComponentParameter(2, "SelectedChanged", EventCallback.Factory.Create<bool>(this, selectedChanged));
        // The button's label is plain text content.
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
