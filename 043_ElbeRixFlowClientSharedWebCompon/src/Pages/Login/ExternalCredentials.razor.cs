/*
 * Renders the /credentials page, which asks for one password per external system listed by an
 * ExternalCredentialsViewModel and passes sign-in and cancel on to it. OnInitializedAsync casts
 * the injected ICredentialsView to that view model and subscribes to its events. Those events
 * re-render the page and navigate home, and Dispose removes both subscriptions. Password fields
 * are tracked by their position in the entry list, so Enter either signs in or moves focus to the
 * next field. The first field gets focus after the first render.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using System.Linq;
using static System.Net.Mime.MediaTypeNames;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Login
{
    [Route("/credentials")]
    public class ExternalCredentials : ComponentBase, IDisposable
    {
        private ExternalCredentialsViewModel _viewModel;

        [Inject]
        private INavigationManager NavigationManager { get; set; }

        [Inject]
        private IViewInjector ViewInjector { get; set; }

        [Inject]
        private ICredentialsView ExternalCredentialsView { get; set; }

        /// <summary>
        /// Maps each entry's position to its rendered password field. Reference capture fills it
        /// during rendering, and the focus logic reads it. Because it is keyed by index, a
        /// re-render overwrites the same slots.
        /// </summary>
        private Dictionary<int, MudTextField<string>> _loginPasswordTextFields = new Dictionary<int, MudTextField<string>>();

        /// <summary>
        /// Reports busy until the view model is assigned, so the overlay covers the page before
        /// initialization has run.
        /// </summary>
        private bool IsBusy => _viewModel == null || _viewModel.IsBusy;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ProgressOverlay>(0);
            builder.AddAttribute(1, "IsBusy", IsBusy);
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "row");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-lg-4 col-md-8 col-12 mx-auto");
            builder.OpenComponent<LogoComponent>(7);
            builder.CloseComponent();

            // Pairs each credential with its position. With no view model an empty list is used,
            // so only the logo and the buttons render.
            IEnumerable<(CredentialEntryViewModel Credential, int Index)> entries =
                _viewModel?.CredentialEntries.Select((credential, index) => (credential, index))
                ?? new List<(CredentialEntryViewModel, int)>();

            foreach (var (credential, index) in entries)
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "input-group input-group-outline my-3");

                builder.OpenElement(10, "label");
                builder.AddAttribute(11, "class", "form-label");
                builder.AddContent(12, credential.SystemName);
                builder.CloseElement();

                builder.OpenComponent<MudTextField<string>>(14);
                builder.AddAttribute(15, "Immediate", true);
                builder.AddAttribute(16, "Label", "Password");
                builder.AddAttribute(17, "Variant", Variant.Outlined);
                builder.AddAttribute(18, "InputType", InputType.Password);
                // The deconstructed loop variable is new on each iteration, so each callback keeps
                // its own field's index; for example, the second field passes 1.
                builder.AddAttribute(19, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => EnterKeyPress(e, index)));
                builder.AddAttribute(20, "Value", credential.Password);
                builder.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<string>(this, value => credential.Password = value));
                builder.AddComponentReferenceCapture(22, field => _loginPasswordTextFields[index] = (MudTextField<string>)field);
                builder.CloseComponent();

                builder.CloseElement();
            }

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "text-center");
            builder.OpenComponent<MudButton>(25);
            builder.AddAttribute(26, "Variant", Variant.Filled);
            builder.AddAttribute(27, "Color", Color.Primary);
            builder.AddAttribute(28, "Class", "mud-custom-button");
            builder.AddAttribute(29, "type", "button");
            // CanLogin is true when the view model reports it cannot sign in, so the button is
            // disabled exactly then. With no view model the comparison is false and the button
            // stays enabled.
            builder.AddAttribute(30, "Disabled", CanLogin);
            builder.AddAttribute(31, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Login));
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(caption => caption.AddContent(33, "Sign in")));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "text-center pt-5");
            builder.OpenComponent<MudButton>(37);
            builder.AddAttribute(38, "Variant", Variant.Text);
            builder.AddAttribute(39, "Color", Color.Primary);
            builder.AddAttribute(40, "Class", "mud-button-layout");
            builder.AddAttribute(41, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelLogin));
            builder.AddAttribute(42, "ChildContent", (RenderFragment)(caption => caption.AddContent(43, "Cancel")));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override Task OnInitializedAsync()
        {
            // Throws InvalidCastException if the injected view is not this view model type.
            // Subscribing here, before the first render, lets later property changes refresh the
            // page.
            _viewModel = (ExternalCredentialsViewModel)ExternalCredentialsView;
            _viewModel.PropertyChanged += OnPropertyChanged;
            _viewModel.TransitionedToHomeView += OnTransitionedToHomeView;

            return base.OnInitializedAsync();
        }

        protected override Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Focuses the first password field only when at least one entry was rendered and
                // its reference captured.
                if (_loginPasswordTextFields.TryGetValue(0, out var textField))
                {
                    textField.FocusAsync();
                }
            }

            return base.OnAfterRenderAsync(firstRender);
        }

        private void Login()
        {
            _viewModel?.Login();
        }

        private bool CanLogin => _viewModel?.CanLogin == false;

        /// <summary>
        /// Reacts to Enter and NumpadEnter in any letter case and ignores other keys and events
        /// without a code.
        /// </summary>
        private void EnterKeyPress(KeyboardEventArgs e, int index)
        {
            if (string.IsNullOrEmpty(e?.Code))
            {
                return;
            }

            if (!e.Code.Equals("Enter", StringComparison.OrdinalIgnoreCase) &&
                !e.Code.Equals("NumpadEnter", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // When sign-in is allowed, Enter in any field signs in. Otherwise focus moves on if
            // the current field has text and another field follows. For example, with three
            // entries, Enter in a filled field 0 focuses field 1, while Enter in field 2 does
            // nothing.
            if (_viewModel?.CanLogin == true)
            {
                _viewModel.Login();
            }
            else
            {
                if (_loginPasswordTextFields.TryGetValue(index, out var currentTextField) &&
                    !string.IsNullOrEmpty(currentTextField.Value) &&
                    _loginPasswordTextFields.TryGetValue(index + 1, out var nextTextField))
                {
                    nextTextField.FocusAsync();
                }
            }
        }

        private void CancelLogin()
        {
            NavigationManager.Navigate("login");
        }

        /// <summary>
        /// Property changes may arrive off the renderer's context, so StateHasChanged is dispatched
        /// through InvokeAsync.
        /// </summary>
        private async void OnPropertyChanged(object _, EventArgs __)
        {
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// When the view model signals the move to the home view, this navigates to the empty route
        /// on the renderer's context.
        /// </summary>
        private async void OnTransitionedToHomeView(object _, EventArgs __)
        {
            await InvokeAsync(() =>
            {
                NavigationManager.Navigate("");
            });
        }

        /// <summary>
        /// Unsubscribes both handlers so the view model stops calling into this component once it
        /// is removed. It does nothing when initialization never assigned the view model.
        /// </summary>
        public void Dispose()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= OnPropertyChanged;
                _viewModel.TransitionedToHomeView -= OnTransitionedToHomeView;
            }
        }
    }
}
