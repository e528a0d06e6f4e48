/*
 * Shows a help page that lists keyboard shortcuts in home, inbox and app categories, with key
 * labels adapted to the detected operating system and a busy state taken from the injected view
 * model. On initialization the component casts the injected environment view model to its concrete
 * type, subscribes to its change notifications and builds the category list once. After the first
 * render it imports two JavaScript modules, asks whether the browser runs on a device and which OS
 * platform it reports, and stores the answers in _mobile and _platform. DisposeAsync releases the
 * imported modules and removes the change subscription.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Home;

public partial class EnvironmentView : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Supplied by dependency injection and used only in OnAfterRenderAsync and the methods it
    /// calls, because JS interop needs a rendered component.
    /// </summary>
    [Inject]
    private IJSRuntime Js { get; set; }
    /// <summary>
    /// Registered under the interface, but OnInitializedAsync casts it to
    /// EnvironmentViewModel&lt;string&gt;, so any other implementation fails there with an
    /// InvalidCastException.
    /// </summary>
    [Inject]
    private IEnvironmentInfoView<string> EnvViewModel { get; set; }

    /// <summary>
    /// Stays empty until the first render imports CheckDevice.js. FindResponsiveness and
    /// DisposeAsync test it with TryGetValue before use, and DisposeAsync empties it again.
    /// </summary>
    private IMaybe<IJSObjectReference> _deviceModule = Actually.No<IJSObjectReference>();
    /// <summary>
    /// Same lifecycle as _deviceModule, holding CheckOSPlatform.js.
    /// </summary>
    private IMaybe<IJSObjectReference> _osModule = Actually.No<IJSObjectReference>();
    /// <summary>
    /// Concrete view model, read for Strings, IsBusy and PropertyChanged. It is null until
    /// OnInitializedAsync runs.
    /// </summary>
    private EnvironmentViewModel<string> _viewModel;
    /// <summary>
    /// Holds the platform name returned by CheckOSPlatform. In CreateCategories only the exact
    /// value "Mac" switches key labels; any other value, including this empty default, gives the
    /// Ctrl/Alt labels.
    /// </summary>
    private string _platform = string.Empty;
    /// <summary>
    /// Set from isDevice after the first render and false until then.
    /// </summary>
    private bool _mobile;
    /// <summary>
    /// An empty array rather than null, so markup can enumerate it before OnInitializedAsync
    /// assigns the real list.
    /// </summary>
    private IEnumerable<Category> _categories = Array.Empty<Category>();

    /// <summary>
    /// Also reports busy before initialization, while _viewModel is still null, so the markup can
    /// show a busy state from the very first render.
    /// </summary>
    private bool IsBusy => _viewModel == null || _viewModel.IsBusy;

    /// <summary>
    /// Runs before the first render, so no JS interop happens here. It only prepares the view model
    /// and the categories for the initial markup.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // A direct cast, so it throws if the injected object has another type. A null injection
        // gives null, and the next line then throws.
        _viewModel = (EnvironmentViewModel<string>)EnvViewModel;
        // Every property change on the view model triggers a re-render through StateChanged.
        // DisposeAsync removes this handler.
        _viewModel.PropertyChanged += StateChanged;
        // Built only here. The labels use _platform and the view model strings exactly as they are
        // at this moment.
        _categories = CreateCategories();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Handles view model changes, which may be raised off the renderer's synchronization context,
    /// so the re-render request is marshalled through InvokeAsync.
    /// </summary>
    private void StateChanged(object? sender, EventArgs ev)
    {
        // The returned task is not awaited, so the handler returns at once and the render runs
        // later.
        InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// JS interop is allowed only once the component has rendered, so module loading happens here
    /// and not in OnInitializedAsync.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Limits the imports to the first render. Without this check, each re-render, including
        // the ones requested by StateHasChanged below, would import the modules again.
        if (firstRender)
        {
            // Follows the static web assets convention for a Razor class library: files under its
            // wwwroot are served below _content/ followed by the library name.
            _deviceModule = await Js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/CheckDevice.js");
            _osModule = await Js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/CheckOSPlatform.js");
            // Depends on both modules having been assigned above. If either stays empty, its query
            // is skipped and the matching field keeps its default.
            await FindResponsiveness();
            // Forces one more render after detection. That render reaches OnAfterRenderAsync with
            // firstRender false, so the imports are not repeated.
            await InvokeAsync(StateHasChanged);
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Each answer triggers its own re-render, so an updated _mobile can appear before _platform.
    /// Being public, it can be called again to refresh both values.
    /// </summary>
    public async Task FindResponsiveness()
    {
        if (_deviceModule.TryGetValue(out var deviceModule))
        {
            // Calls the module's isDevice export and expects a boolean.
            _mobile = await deviceModule.InvokeAsync<bool>("isDevice");
            await InvokeAsync(StateHasChanged);
        }
        if (_osModule.TryGetValue(out var osModule))
        {
            // Calls the module's CheckOSPlatform export. CreateCategories compares the returned
            // string against "Mac".
            _platform = await osModule.InvokeAsync<string>("CheckOSPlatform");
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Called by the framework when the component is removed. A second call finds both fields empty
    /// and only repeats the unsubscribe, which has no effect on a handler that is already removed.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        if (_deviceModule.TryGetValue(out var deviceModule))
        {
            // Releases the JavaScript-side module object held by this reference.
            await deviceModule.DisposeAsync();
            // Resetting the field to empty keeps a later call from disposing the same reference
            // again.
            _deviceModule = Actually.No<IJSObjectReference>();
        }
        if (_osModule.TryGetValue(out var osModule))
        {
            await osModule.DisposeAsync();
            _osModule = Actually.No<IJSObjectReference>();
        }
        // The view model is null when disposal happens before OnInitializedAsync assigned it.
        // Unsubscribing stops the view model from keeping this component alive and asking it to
        // render after removal.
        if (_viewModel != null)
            _viewModel.PropertyChanged -= StateChanged;
    }

    /// <summary>
    /// Returns three categories whose key combinations are fixed here; only their labels vary. Each
    /// Ctrl key reads "Control" when _platform is "Mac". Each Alt key becomes an icon-only button
    /// on Mac, and shows "Alt" text plus an icon elsewhere. Example for the search toggle: with
    /// _platform "Mac" the buttons are "Control", an icon-only key and "F"; with "" they are
    /// "Ctrl", "Alt" with its icon, and "F".
    /// </summary>
    private IEnumerable<Category> CreateCategories()
    {
        // How each Button renders is decided in the markup. Text only gives a plain button. Icon
        // only gives an icon button. Both give the icon followed by the text. Icon is emitted as a
        // MarkupString, so entity strings such as "&#8593;" reach the browser as raw HTML. Text is
        // HTML-encoded, so an entity placed in Text would show literally.
        return new Category[]
        {
            new Category
            {
                // The null-conditional with ?? string.Empty keeps every Text and Details non-null
                // when _viewModel is null. A null Strings object on a non-null view model would
                // still throw.
                Text = _viewModel?.Strings.HomeKeyBindsText ?? string.Empty,
                Shortcuts = new Shortcut[]
                {
                    new()
                    {
                        // Arrow keys carry HTML entity strings in Icon with no Text, so they
                        // render through the icon-only form.
                        Details = _viewModel?.Strings.NavigateMenuUpText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Icon = "&#8593;" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.NavigateMenuDownText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Icon = "&#8595;" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.NavigateWorkflowLeftText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Icon = "&#8592;" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.NavigateWorkflowRightText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Icon = "&#8594;" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.OpenWorkflowContextualMenuText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = "Spacebar", Icon = "&#9251;" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.ToggleSearchText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Text = _platform == "Mac" ? "" : "Alt", Icon = _platform == "Mac" ? "&#8997;" : "&#9095;"},
                            new() { Text = "F" },
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.CloseHelpText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = "Esc" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.StartWorkflowText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = "Enter" }
                        }
                    }
                }
            },
            new Category
            {
                Text = _viewModel?.Strings.InboxKeyBinds ?? string.Empty,
                Shortcuts = new Shortcut[]
                {
                    new()
                    {
                        // Inbox shortcuts reuse the home category's Ctrl plus arrow combinations,
                        // each listed with its own localized description.
                        Details = _viewModel?.Strings.SwitchFilterTabLeftText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Icon = "&#8592;" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.SwitchFilterTabRightText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Icon = "&#8594;" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.NavigateInboxItemsUpText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Icon = "&#8593;" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.NavigateInboxItemsDownText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Icon = "&#8595;" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.OpenSearchText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Text = _platform == "Mac" ? "" : "Alt", Icon = _platform == "Mac" ? "&#8997;" : "&#9095;"},
                            new() { Text = "F" },
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.OpenCalendarText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Text = _platform == "Mac" ? "" : "Alt", Icon = _platform == "Mac" ? "&#8997;" : "&#9095;"},
                            new() { Text = "C" },
                        }
                    },
                }
            },
            new Category
            {
                Text = _viewModel?.Strings.AppKeyBinds ?? string.Empty,
                Shortcuts = new Shortcut[]
                {
                    new()
                    {
                        // Lists two buttons for one shortcut. Further down, the pause and exit
                        // entries put plain letters in Icon instead of Text, so those keys render
                        // through the icon-only form.
                        Details = _viewModel?.Strings.NavigateComponentsText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = "Tab" },
                            new() { Text = "Enter" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.SelectItemInListText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = "Enter" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.MoveToDefaultNextStepText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Text = "Enter" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.NavigateItemsInListsText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Icon = "&#8593;" },
                            new() { Icon = "&#8595;" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.NavigateNextTablePageText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Text = _platform == "Mac" ? "" : "Alt", Icon = _platform == "Mac" ? "&#8997;" : "&#9095;"},
                            new() { Text = "N" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.NavigatePreviousTablePageText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Text = _platform == "Mac" ? "" : "Alt", Icon = _platform == "Mac" ? "&#8997;" : "&#9095;"},
                            new() { Text = "B" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.ToggleSearchTable ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Text = _platform == "Mac" ? "" : "Alt", Icon = _platform == "Mac" ? "&#8997;" : "&#9095;"},
                            new() { Text = "F" },
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.SelectAndExecuteText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = "Enter" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.PauseWorkflowText ?? string.Empty,
                        Buttons = new Button[]
                        {
                           new() { Text =  _platform == "Mac" ? "Control" : "Ctrl" },
                           new() { Text = _platform == "Mac" ? "" : "Alt", Icon = _platform == "Mac" ? "&#8997;" : "&#9095;"},
                            new() { Icon = "H" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.ExitWorkflowText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "Control" : "Ctrl" },
                            new() { Text = _platform == "Mac" ? "" : "Alt", Icon = _platform == "Mac" ? "&#8997;" : "&#9095;"},
                            new() { Icon = "Q" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.CloseDialogText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = "Esc" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.DisplayDateText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = _platform == "Mac" ? "" : "Alt", Icon = _platform == "Mac" ? "&#8997;" : "&#9095;"},
                            new() { Icon = "&#8595;" }
                        }
                    },

                    new()
                    {
                        Details = _viewModel?.Strings.GoToPreviousControlText ?? string.Empty,
                        Buttons = new Button[]
                        {
                            new() { Text = "Shift", Icon = "&#8657;" },
                            new() { Text = "Tab" }
                        }
                    }
                }
            }
        };

    }

    /// <summary>
    /// Top-level group for the markup: a heading text and its shortcuts.
    /// </summary>
    public class Category
    {
        /// <summary>
        /// Defaults to empty so a Category built without a heading still renders without null
        /// checks.
        /// </summary>
        public string Text { get; init; } = string.Empty;
        /// <summary>
        /// Defaults to an empty array so the markup can enumerate it without a null check.
        /// </summary>
        public IEnumerable<Shortcut> Shortcuts { get; init; } = Array.Empty<Shortcut>();
    }

    /// <summary>
    /// One row: the description in Details, then the keys in the order of Buttons.
    /// </summary>
    public class Shortcut
    {
        /// <summary>
        /// Defaults to empty so a row without a description still renders without null checks.
        /// </summary>
        public string Details { get; init; } = string.Empty;
        /// <summary>
        /// Defaults to an empty array, which gives a row with no keys.
        /// </summary>
        public IEnumerable<Button> Buttons { get; init; } = Array.Empty<Button>();
    }

    /// <summary>
    /// One key cap. Which of Text and Icon is filled decides how it renders, as described inside
    /// CreateCategories.
    /// </summary>
    public class Button
    {
        /// <summary>
        /// Left empty for icon-only keys. On Mac the Alt key sets this to "" so that only its icon
        /// shows.
        /// </summary>
        public string Text { get; init; } = string.Empty;
        /// <summary>
        /// Emitted as raw markup. An empty value selects the plain text-only button.
        /// </summary>
        public string Icon { get; init; } = string.Empty;
    }
};
