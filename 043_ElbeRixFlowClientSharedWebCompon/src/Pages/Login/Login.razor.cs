/*
 * Renders the login page at "/login" from a view model obtained by casting the injected login
 * view, and turns that view model's events into page navigation. OnInitializedAsync subscribes to
 * property-change and transition events. Each property change triggers a re-render, and each
 * transition navigates to "unconnected", "credentials" or the root path. The render tree shows a
 * busy overlay, the server name and address, optional username and OpenId sign-in controls chosen
 * by view-model flags, and a disconnect button. After the first render the StartView command runs,
 * and Dispose removes the event subscriptions again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Login
{
    /// <summary>
    /// Implementing IDisposable makes Blazor call Dispose when the page leaves the render tree,
    /// which is where the view-model subscriptions are removed.
    /// </summary>
    [Route("/login")]
    public class Login : ComponentBase, IDisposable
    {
        /// <summary>
        /// Raw SVG markup passed unchanged to MudIcon as its Icon parameter.
        /// </summary>
        private const string ServerIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M4 20h16c1.1 0 2-.9 2-2s-.9-2-2-2H4c-1.1 0-2 .9-2 2s.9 2 2 2zm0-3h2v2H4v-2zM2 6c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2s-.9-2-2-2H4c-1.1 0-2 .9-2 2zm4 1H4V5h2v2zm-2 7h16c1.1 0 2-.9 2-2s-.9-2-2-2H4c-1.1 0-2 .9-2 2s.9 2 2 2zm0-3h2v2H4v-2z\"/>";

        [Inject]
        private INavigationManager NavigationManager { get; set; }
        [Inject]
        private IViewInjector ViewInjector { get; set; }
        /// <summary>
        /// OnInitializedAsync casts this to LoginViewModel, so the registered implementation must
        /// be that type or initialization throws InvalidCastException.
        /// </summary>
        [Inject]
        private ILoginView LoginView { get; set; }

        /// <summary>
        /// Null until OnInitializedAsync runs; rendering and the handlers check for that before
        /// using it.
        /// </summary>
        private LoginViewModel _viewModel;
        /// <summary>
        /// Set by the reference capture only when the username field renders; while it is null, no
        /// focusing is attempted.
        /// </summary>
        private MudTextField<string> _loginUsernameTextField;

        private bool IsBusy
        {
            get
            {
                // A missing view model counts as busy, so the overlay covers the page until
                // initialization has assigned it.
                return this._viewModel is null || _viewModel.IsBusy;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The overlay sits outside the null check, so it is the only thing rendered before the
            // view model exists.
            builder.OpenComponent<ProgressOverlay>(0);
            builder.AddComponentParameter(1, "IsBusy", this.IsBusy);
            builder.CloseComponent();

            if (this._viewModel != null)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "row");
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "col-lg-4 col-md-8 col-12 mx-auto");

                builder.OpenComponent<LogoComponent>(6);
                builder.CloseComponent();

                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "historicalServer mt-2 mb-2");
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "style", "display: flex; width: 100%");
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "unconnectedTextContainer");

                builder.OpenComponent<MudIcon>(14);
                builder.AddComponentParameter(15, "Icon", ServerIcon);
                builder.AddComponentParameter(16, "Class", "me-2");
                builder.CloseComponent();

                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "style", "display: flex; flex-direction: column");

                builder.OpenComponent<MudText>(20);
                builder.AddComponentParameter(21, "Typo", Typo.body1);
                builder.AddComponentParameter(22, "Class", "textOverflowStyle");
                builder.AddComponentParameter(23, "Style", "font-weight: bold");
                // The fragment reads ServerName each time it runs, so a re-render after a property
                // change shows the current value.
                builder.AddAttribute(24, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(25, this._viewModel.ServerName);
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudText>(27);
                builder.AddComponentParameter(28, "Typo", Typo.caption);
                builder.AddComponentParameter(29, "Class", "textOverflowStyle");
                builder.AddAttribute(30, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(31, this._viewModel.ServerAddress);
                }));
                builder.CloseComponent();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // The username field and sign-in button appear only when CanUseNormalLogin is
                // true.
                if (this._viewModel.CanUseNormalLogin)
                {
                    builder.OpenElement(32, "div");
                    builder.AddAttribute(33, "class", "input-group input-group-outline my-3");

                    builder.OpenComponent<MudTextField<string>>(34);
                    // Immediate makes the field report its value on each input rather than on
                    // blur, so UserName and CanLogin keep up with typing.
                    builder.AddComponentParameter(35, "Immediate", true);
                    builder.AddComponentParameter(36, "Label", "Username");
                    builder.AddComponentParameter(37, "Variant", Variant.Outlined);
                    // Key presses go to EnterKeyPress, which lets Enter submit without clicking
                    // the button.
                    builder.AddComponentParameter(38, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, new Action<KeyboardEventArgs>(this.EnterKeyPress)));
                    builder.AddComponentParameter(39, "AutoFocus", true);
                    builder.AddComponentParameter(40, "Value", this._viewModel.UserName);
                    // Two-way binding written out by hand: Value comes from the view model and
                    // ValueChanged writes each new value back.
                    builder.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value =>
                    {
                        this._viewModel.UserName = value;
                    })));
                    // Keeps the rendered field instance so OnAfterRenderAsync can focus it.
                    builder.AddComponentReferenceCapture(42, component =>
                    {
                        this._loginUsernameTextField = (MudTextField<string>)component;
                    });
                    builder.CloseComponent();

                    builder.CloseElement();

                    builder.OpenElement(44, "div");
                    builder.AddAttribute(45, "class", "text-center");

                    builder.OpenComponent<MudButton>(46);
                    builder.AddComponentParameter(47, "Variant", Variant.Filled);
                    builder.AddComponentParameter(48, "Color", Color.Primary);
                    builder.AddComponentParameter(49, "type", "button");
                    // CanLogin decides the disabled state here and also guards the Enter-key path.
                    builder.AddComponentParameter(50, "Disabled", !this._viewModel.CanLogin);
                    // The command's Execute receives the MouseEventArgs as its parameter.
                    builder.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action<MouseEventArgs>(this._viewModel.Login.Execute)));
                    builder.AddComponentParameter(52, "Class", "mud-custom-button");
                    builder.AddAttribute(53, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddMarkupContent(54, "Sign in");
                    }));
                    builder.CloseComponent();

                    builder.CloseElement();
                }

                // This check is independent of CanUseNormalLogin, so both sign-in options can
                // appear together.
                if (this._viewModel.CanUseOpenIdConnect)
                {
                    builder.OpenElement(55, "div");
                    builder.AddAttribute(56, "class", "text-center pt-5");

                    builder.OpenComponent<MudButton>(57);
                    builder.AddComponentParameter(58, "Variant", Variant.Filled);
                    builder.AddComponentParameter(59, "Color", Color.Primary);
                    builder.AddComponentParameter(60, "type", "button");
                    builder.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action<MouseEventArgs>(this._viewModel.LoginOpenId.Execute)));
                    builder.AddComponentParameter(62, "Class", "mud-custom-button");
                    builder.AddAttribute(63, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddMarkupContent(64, "OpenId");
                    }));
                    builder.CloseComponent();

                    builder.CloseElement();
                }

                builder.OpenElement(65, "div");
                builder.AddAttribute(66, "class", "text-center pt-5");

                // The disconnect button is shown whenever the view model exists.
                builder.OpenComponent<MudButton>(67);
                builder.AddComponentParameter(68, "Variant", Variant.Text);
                builder.AddComponentParameter(69, "Color", Color.Primary);
                builder.AddComponentParameter(70, "type", "button");
                builder.AddComponentParameter(71, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action<MouseEventArgs>(this._viewModel.Disconnect.Execute)));
                builder.AddComponentParameter(72, "Class", "mud-custom-button");
                builder.AddAttribute(73, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddMarkupContent(74, "Disconnect");
                }));
                builder.CloseComponent();

                builder.CloseElement();

                // Closes the column and row divs opened at the start of this branch.
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // StartView runs once, after the first render, when the event handlers registered in
            // OnInitializedAsync are already in place to react to transitions it raises.
            if (firstRender)
            {
                this._viewModel?.StartView.Execute(null);
            }
            // Focusing runs after every render, so each re-render caused by a property change
            // moves focus back to the username field.
            if (this._loginUsernameTextField != null)
            {
                await this._loginUsernameTextField.FocusAsync();
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        protected override Task OnInitializedAsync()
        {
            // Subscribing here, before the first render, ensures no event from StartView is
            // missed.
            this._viewModel = (LoginViewModel)this.LoginView;
            this._viewModel.PropertyChanged += OnPropertyChanged;
            this._viewModel.TransitionedToUnconnectedView += this.OnTransitionToUnconnectedView;
            this._viewModel.TransitionedToCredentialsView += this.OnTransitionedToCredentialsView;
            this._viewModel.TransitionedToHomeView += this.OnTransitionedToHomeView;

            return base.OnInitializedAsync();
        }

        /// <summary>
        /// Code names the physical key. For example, Code "NumpadEnter" with CanLogin true runs
        /// Login with a null parameter, while any other key, or a null or empty Code, does nothing.
        /// </summary>
        private void EnterKeyPress(KeyboardEventArgs e)
        {
            if (String.IsNullOrEmpty(e?.Code))
            {
                return;
            }

            switch (e.Code)
            {
                case "Enter":
                case "NumpadEnter":
                    {
                        // The ?? false treats a missing view model as not able to log in.
                        if (this._viewModel?.CanLogin ?? false)
                        {
                            this._viewModel?.Login.Execute(null);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// The view model may raise events outside the renderer's context, so InvokeAsync moves
        /// StateHasChanged onto it. The method is async void to match the event handler signature.
        /// </summary>
        private async void OnPropertyChanged(object _, EventArgs __)
        {
            await this.InvokeAsync(StateHasChanged);
        }

        private async void OnTransitionedToCredentialsView(object _, TransitionToCredentialsViewEventArgs e)
        {
            await this.InvokeAsync(() =>
            {
                // The user id, type and bearer from the event are stored in the view injector
                // before navigating, so they are already set when the credentials page is reached.
                this.ViewInjector.SetExternalCredentialsStartInfo(new CredentialViewParams(e.UserId, e.Type, e.Bearer));
                this.NavigationManager.Navigate("credentials");
            });
        }

        private async void OnTransitionToUnconnectedView(object _, EventArgs __)
        {
            await this.InvokeAsync(() =>
            {
                // A transition to the unconnected state sends the user to the "unconnected" route.
                this.NavigationManager.Navigate("unconnected");
            });
        }

        private async void OnTransitionedToHomeView(object _, EventArgs __)
        {
            await this.InvokeAsync(() =>
            {
                // The empty route navigates to the application's root page.
                this.NavigationManager.Navigate("");
            });
        }

        /// <summary>
        /// Detaching the handlers stops a view model that outlives the page from calling back into
        /// a disposed component and keeping it referenced.
        /// </summary>
        public void Dispose()
        {
            if (this._viewModel != null)
            {
                this._viewModel.PropertyChanged -= OnPropertyChanged;
                this._viewModel.TransitionedToUnconnectedView -= this.OnTransitionToUnconnectedView;
                this._viewModel.TransitionedToHomeView -= this.OnTransitionedToHomeView;
                this._viewModel.TransitionedToCredentialsView -= this.OnTransitionedToCredentialsView;
            }
        }
    }
}
