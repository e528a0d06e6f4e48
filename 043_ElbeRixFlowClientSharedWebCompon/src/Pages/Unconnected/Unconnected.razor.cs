/*
 * Renders the /unconnected page, where the user picks a recently used server or types a PIN or
 * server address and connects. During initialization the injected IUnconnectedView is cast to an
 * UnconnectedViewModel. Its PropertyChanged event triggers re-rendering, and its
 * TransitionedToLoginView event navigates to the login route. Typed input connects through the
 * view model's ConnectCommand, from either the button or the Enter key. Each recent-server button
 * uses that server's own ConnectCommand. Dispose detaches both event handlers.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.Unconnected;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.Presenter.ViewModels.Unconnected;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using System.Linq;
using static System.Net.Mime.MediaTypeNames;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Unconnected
{
    [Route("/unconnected")]
    public class Unconnected : ComponentBase, IDisposable
    {
        /// <summary>
        /// SVG path markup passed as the MudIcon Icon value and drawn beside each recent server
        /// entry.
        /// </summary>
        private const string ServerIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M4 20h16c1.1 0 2-.9 2-2s-.9-2-2-2H4c-1.1 0-2 .9-2 2s.9 2 2 2zm0-3h2v2H4v-2zM2 6c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2s-.9-2-2-2H4c-1.1 0-2 .9-2 2zm4 1H4V5h2v2zm-2 7h16c1.1 0 2-.9 2-2s-.9-2-2-2H4c-1.1 0-2 .9-2 2s.9 2 2 2zm0-3h2v2H4v-2z\"/>";

        private UnconnectedViewModel _viewModel;

        [Inject]
        private INavigationManager NavigationManager { get; set; }

        [Inject]
        private IUnconnectedView UnconnectedView { get; set; }

        /// <summary>
        /// Reports busy until the view model is assigned, so the overlay shows before
        /// initialization completes.
        /// </summary>
        private bool IsBusy => _viewModel == null || _viewModel.IsBusy;

        private MudTextField<string> _serverPinOrAddressField;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ProgressOverlay>(0);
            builder.AddAttribute(1, "IsBusy", IsBusy);
            builder.CloseComponent();

            // Only the overlay is rendered until the view model exists; everything below reads
            // from it without null checks.
            if (_viewModel == null)
            {
                return;
            }

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-lg-4 col-md-8 col-12 mx-auto");
            builder.OpenComponent<LogoComponent>(6);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // The recent-servers block appears only when the view model reports previous servers.
            // Entries render in the order PreviousServers yields them.
            if (_viewModel.HasPreviousServers)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "row");
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "col-lg-4 col-md-8 col-12 mx-auto pt-4");

                builder.OpenComponent<MudText>(11);
                builder.AddAttribute(12, "ChildContent", (RenderFragment)(title => title.AddContent(13, "Recent servers")));
                builder.CloseComponent();

                // Sequence numbers repeat on each iteration, as Blazor expects inside loops, so
                // the diff matches buttons by position.
                foreach (var historical in _viewModel.PreviousServers)
                {
                    builder.OpenElement(14, "div");
                    builder.OpenComponent<MudButton>(15);
                    builder.AddAttribute(16, "Class", "historicalServer mb-2");
                    builder.AddAttribute(17, "Style", "width: 100%");
                    builder.AddAttribute(18, "Variant", Variant.Outlined);
                    // Each closure captures its own loop variable, so a button connects to the
                    // server it displays.
                    builder.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClick(historical)));
                    builder.AddAttribute(20, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenElement(21, "div");
                        content.AddAttribute(22, "style", "display: flex; width: 100%");
                        content.OpenElement(23, "div");
                        content.AddAttribute(24, "style", "display: flex; align-items:center");
                        content.AddAttribute(25, "class", "unconnectedTextContainer");

                        content.OpenComponent<MudIcon>(26);
                        content.AddAttribute(27, "Icon", ServerIcon);
                        content.AddAttribute(28, "Class", "me-2");
                        content.CloseComponent();

                        content.OpenElement(30, "div");
                        content.AddAttribute(31, "style", "display: flex; flex-direction: column");

                        content.OpenComponent<MudText>(32);
                        content.AddAttribute(33, "Typo", Typo.body1);
                        content.AddAttribute(34, "Class", "textOverflowStyle");
                        content.AddAttribute(35, "Style", "font-weight: bold");
                        // Shows the server name in bold above the address in caption style,
                        // stacked by the surrounding column flex container.
                        content.AddAttribute(36, "ChildContent", (RenderFragment)(name => name.AddContent(37, historical.ServerName)));
                        content.CloseComponent();

                        content.OpenComponent<MudText>(39);
                        content.AddAttribute(40, "Typo", Typo.caption);
                        content.AddAttribute(41, "Class", "textOverflowStyle");
                        content.AddAttribute(42, "ChildContent", (RenderFragment)(address => address.AddContent(43, historical.Address)));
                        content.CloseComponent();

                        content.CloseElement();
                        content.CloseElement();
                        content.CloseElement();
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "row");
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "col-lg-4 col-md-8 col-12 mx-auto");

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "input-group input-group-outline my-3");

            // The heading above the input appears only when at least one previous server exists,
            // setting the typed entry apart from the list above.
            if (_viewModel.PreviousServers.Any())
            {
                builder.OpenComponent<MudText>(50);
                builder.AddAttribute(51, "ChildContent", (RenderFragment)(title => title.AddContent(52, "Connect to another server")));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudTextField<string>>(53);
            builder.AddAttribute(54, "Immediate", true);
            builder.AddAttribute(55, "Label", "PIN or server address");
            builder.AddAttribute(56, "Variant", Variant.Outlined);
            builder.AddAttribute(57, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, EnterKeyPress));
            // AutoFocus places the cursor in this field when it first renders, so the user can
            // type or press Enter at once.
            builder.AddAttribute(58, "AutoFocus", true);
            builder.AddAttribute(59, "Value", _viewModel.ServerAddressOrPin);
            // Because Immediate is set, each keystroke updates ServerAddressOrPin. The callback's
            // receiver is this component, so the Connect button's disabled state is re-evaluated
            // on the following render.
            builder.AddAttribute(60, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _viewModel.ServerAddressOrPin = value));
            builder.AddComponentReferenceCapture(61, field => _serverPinOrAddressField = (MudTextField<string>)field);
            builder.CloseComponent();

            builder.CloseElement();

            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "text-center");
            builder.OpenComponent<MudButton>(65);
            builder.AddAttribute(66, "Variant", Variant.Filled);
            builder.AddAttribute(67, "Color", Color.Primary);
            builder.AddAttribute(68, "type", "button");
            // Connect stays disabled while the field is null or empty; whitespace alone still
            // enables it.
            builder.AddAttribute(69, "Disabled", string.IsNullOrEmpty(_viewModel.ServerAddressOrPin));
            // Execute is wrapped as a delegate taking MouseEventArgs, so the click's event
            // arguments become the command parameter, whereas the Enter key path passes null.
            builder.AddAttribute(70, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action<MouseEventArgs>(_viewModel.ConnectCommand.Execute)));
            builder.AddAttribute(71, "Class", "mud-custom-button");
            builder.AddAttribute(72, "ChildContent", (RenderFragment)(caption => caption.AddContent(73, "Connect")));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override Task OnInitializedAsync()
        {
            // Throws InvalidCastException if the injected view is some other implementation.
            // Subscriptions are made before the first render.
            _viewModel = (UnconnectedViewModel)UnconnectedView;
            _viewModel.PropertyChanged += OnPropertyChanged;
            _viewModel.TransitionedToLoginView += OnTransitionToLoginView;

            return base.OnInitializedAsync();
        }

        /// <summary>
        /// Navigation is dispatched through InvokeAsync so it runs on the renderer's context
        /// whichever thread raised the event.
        /// </summary>
        private async void OnTransitionToLoginView(object sender, EventArgs e)
        {
            await InvokeAsync(() =>
            {
                NavigationManager.Navigate("login");
            });
        }

        /// <summary>
        /// Connects on Enter or NumpadEnter, compared case-sensitively, and only when an address or
        /// PIN has been typed, the same condition that enables the Connect button.
        /// </summary>
        private void EnterKeyPress(KeyboardEventArgs e)
        {
            if (string.IsNullOrEmpty(e?.Code))
            {
                return;
            }
                      
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                if (!string.IsNullOrEmpty(_viewModel?.ServerAddressOrPin))
                {
                    _viewModel?.ConnectCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Dispatches StateHasChanged onto the renderer's context so view model changes from any
        /// thread redraw the page.
        /// </summary>
        private async void OnPropertyChanged(object _, EventArgs __)
        {
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// A recent server connects through its own command with a null parameter rather than
        /// through the typed address.
        /// </summary>
        private void OnClick(HistoricalFlowServerViewModel model)
        {
            model.ConnectCommand.Execute(null);
        }

        /// <summary>
        /// Detaches both handlers so later view model events stop reaching this component. It is
        /// skipped when initialization never assigned the view model.
        /// </summary>
        public void Dispose()
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= OnPropertyChanged;
                _viewModel.TransitionedToLoginView -= OnTransitionToLoginView;
            }
        }
    }
}
