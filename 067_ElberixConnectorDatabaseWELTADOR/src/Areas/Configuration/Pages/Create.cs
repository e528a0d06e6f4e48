/*
 * Builds by hand the Blazor render tree for the page that creates a new WELTADOR10 database
 * connector configuration, on top of the shared CreateBase logic. A card holds an EditForm bound
 * to the base's ConnectorConfiguration, with General and Advanced tabs whose fields are produced
 * by small helper methods, each writing the user's input straight back into the model. A valid
 * submit goes through HandleValidSubmitWithToast, which clears the isToastShown guard and hands
 * over to the base submit. After each render, OnAfterRenderAsync reads the base's CreateDone and
 * HasFailed flags once per submit, then either shows the captured error toast or navigates back to
 * the configuration list.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Notifications;
using System.Threading.Tasks;

using Elberix.Connector.Database.WELTADOR10.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Pages;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.DropDowns;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Linq.Expressions;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.Navigations;

namespace Elberix.Connector.Database.WELTADOR10.Areas.Configuration.Pages
{
    /// <summary>
    /// Makes the component reachable at this URL; the Back to List link and the navigation after
    /// success both lead to the configuration index instead.
    /// </summary>
    [Route("/areas/configuration/create")]
    public class Create : CreateBase<WELTADOR10DatabaseConnectorConfiguration>
    {
        // Specific properties and methods goes here

        #region VARIABLES
        bool showAdvanced = false;
        /// <summary>
        /// Set once the outcome of a submit has been acted on, and cleared at the start of each new
        /// submit, so an outcome is handled a single time.
        /// </summary>
        bool isToastShown = false;
        #endregion

        #region COMPONENTS
        /// <summary>
        /// Toast for display of error message
        /// </summary>
        SfToast? toastForError;

        /// <summary>
        /// Toast for display of execution message
        /// </summary>
        SfToast? toastForSuccess;
        #endregion

        #region RAZOR
        /// <summary>
        /// Renders the HTML of the page
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Sequence numbers here are fixed literals, not counters, because Blazor's diffing
            // matches frames across renders by sequence; changing them between renders would make
            // it rebuild subtrees instead of updating them.
            __builder.OpenComponent<SfCard>(0);
            __builder.AddAttribute(1, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(2);
                cardBuilder.AddAttribute(3, "Title", "Create");
                cardBuilder.CloseComponent();

                cardBuilder.OpenComponent<CardContent>(4);
                cardBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<EditForm>(6);
                    contentBuilder.AddAttribute(7, "Model", ConnectorConfiguration);
                    // EditForm calls this only after the DataAnnotationsValidator below finds no
                    // errors, so invalid input never reaches the base submit.
                    contentBuilder.AddAttribute(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmitWithToast));
                    // The EditContext parameter is not used; the fields bind directly to
                    // ConnectorConfiguration rather than through the context.
                    contentBuilder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                    {
                        // Supplies data-annotation validation to the form, and the summary below
                        // lists every message it produces.
                        formBuilder.OpenComponent<DataAnnotationsValidator>(10);
                        formBuilder.CloseComponent();
                        formBuilder.OpenComponent<ValidationSummary>(11);
                        formBuilder.CloseComponent();

                        formBuilder.OpenComponent<SfTab>(12);
                        formBuilder.AddAttribute(13, "CssClass", "tab-adaptive");
                        formBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(tabBuilder =>
                        {
                            // Both tab transition effects are set to None, so switching between
                            // General and Advanced happens without animation.
                            tabBuilder.OpenComponent<TabAnimationSettings>(15);
                            tabBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(animationBuilder =>
                            {
                                animationBuilder.OpenComponent<TabAnimationNext>(17);
                                animationBuilder.AddAttribute(18, "Effect", AnimationEffect.None);
                                animationBuilder.CloseComponent();
                                animationBuilder.OpenComponent<TabAnimationPrevious>(19);
                                animationBuilder.AddAttribute(20, "Effect", AnimationEffect.None);
                                animationBuilder.CloseComponent();
                            }));
                            tabBuilder.CloseComponent();

                            tabBuilder.OpenComponent<TabItems>(21);
                            tabBuilder.AddAttribute(22, "ChildContent", (RenderFragment)(itemsBuilder =>
                            {
                                // The outer sequences 23 and 24 become region ids inside
                                // AddTabItem, so both tab items can reuse inner sequences starting
                                // at 0 without colliding.
                                AddTabItem(itemsBuilder, 23, "General", RenderGeneralTab);
                                AddTabItem(itemsBuilder, 24, "Advanced", RenderAdvancedTab);
                            }));
                            tabBuilder.CloseComponent();
                        }));
                        formBuilder.CloseComponent();

                        // A plain submit button; clicking it runs EditForm validation and then
                        // OnValidSubmit, so no click handler is attached here.
                        formBuilder.OpenComponent<SfButton>(25);
                        formBuilder.AddAttribute(26, "Type", "submit");
                        formBuilder.AddAttribute(27, "CssClass", "btn btn-primary");
                        formBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(0, "Create")));
                        formBuilder.CloseComponent();
                    }));
                    contentBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            __builder.CloseComponent();

            // Sequence numbers 29 to 31 continue after the card's 0 to 28.
            __builder.AddMarkupContent(29, "<div><a href=\"areas/configuration/index\">Back to List</a></div>\r\n\r\n");

            // The lambda stores the rendered toast instance in toastForError so OnAfterRenderAsync
            // can call ShowAsync on it; ErrorMessage is passed again on every render.
            AddToast(__builder, 30, "Error", ErrorMessage, "e-toast-danger", toast => toastForError = toast);
            AddToast(__builder, 31, "Success", "Connector configuration successfully saved", "e-toast-success", toast => toastForSuccess = toast);
        }

        /// <summary>
        /// Renders the content of the general tab
        /// </summary>
        private void RenderGeneralTab(RenderTreeBuilder builder)
        {
            // Each field passes three matching pieces: the current value, a setter that writes the
            // edit back into the model, and an expression naming the same property so validation
            // can attach its messages to that field.
            AddTextBox(builder, 0, "Name", ConnectorConfiguration.Name, value => ConnectorConfiguration.Name = value, () => ConnectorConfiguration.Name);
            AddTextBox(builder, 1, "Server", ConnectorConfiguration.Instance, value => ConnectorConfiguration.Instance = value, () => ConnectorConfiguration.Instance);

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "form-group");
            // This drop-down is wrapped in a form-group div here because AddYesNoDropDown adds no
            // wrapper of its own, unlike the text box helpers.
            AddYesNoDropDown(builder, 4, "Use OpenID Login", ConnectorConfiguration.UseOpenIdLogin, value => ConnectorConfiguration.UseOpenIdLogin = value, () => ConnectorConfiguration.UseOpenIdLogin);
            builder.CloseElement();

            AddTextBox(builder, 5, "Global User ID", ConnectorConfiguration.Username, value => ConnectorConfiguration.Username = value, () => ConnectorConfiguration.Username);
            // isPassword makes AddTextBox add the password input type, so the typed text is
            // masked.
            AddTextBox(builder, 6, "Global Password", ConnectorConfiguration.Password, value => ConnectorConfiguration.Password = value, () => ConnectorConfiguration.Password, isPassword: true);
            AddTextBox(builder, 7, "Tags (separate tags with comma)", ConnectorConfiguration.Tags, value => ConnectorConfiguration.Tags = value, () => ConnectorConfiguration.Tags);
        }

        /// <summary>
        /// Renders the content of the advanced tab
        /// </summary>
        private void RenderAdvancedTab(RenderTreeBuilder builder)
        {
            // On this tab the Yes/No drop-down is placed without a form-group wrapper.
            AddYesNoDropDown(builder, 0, "Run as Flow User:", ConnectorConfiguration.RunAsFlowUser, value => ConnectorConfiguration.RunAsFlowUser = value, () => ConnectorConfiguration.RunAsFlowUser);
            AddTextBox(builder, 1, "Initialization Command", ConnectorConfiguration.InitializationCommand, value => ConnectorConfiguration.InitializationCommand = value, () => ConnectorConfiguration.InitializationCommand);
            AddTextBox(builder, 2, "Cleanup Command", ConnectorConfiguration.CleanupCommand, value => ConnectorConfiguration.CleanupCommand = value, () => ConnectorConfiguration.CleanupCommand);
            // Both timeouts are ints bound through the numeric text box, so the box only produces
            // whole numbers.
            AddNumericTextBox(builder, 3, "Command Timeout (seconds)", ConnectorConfiguration.CommandTimeout, value => ConnectorConfiguration.CommandTimeout = value, () => ConnectorConfiguration.CommandTimeout);
            AddNumericTextBox(builder, 4, "Connection Timeout (seconds)", ConnectorConfiguration.ConnectionTimeout, value => ConnectorConfiguration.ConnectionTimeout = value, () => ConnectorConfiguration.ConnectionTimeout);
        }

        /// <summary>
        /// Renders a tab item with a header and a content template
        /// </summary>
        private static void AddTabItem(RenderTreeBuilder builder, int sequence, string header, RenderFragment content)
        {
            // The region gives the tab item its own sequence scope, which lets this helper number
            // its frames from 0 no matter which sequence the caller passes.
            builder.OpenRegion(sequence);
            builder.OpenComponent<TabItem>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<TabHeader>(0);
                headerBuilder.AddAttribute(1, "Text", header);
                headerBuilder.CloseComponent();
            }));
            // The tab body is passed as ContentTemplate rather than ChildContent; ChildContent
            // carries only the header.
            builder.AddAttribute(2, "ContentTemplate", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a bound text box inside a form group
        /// </summary>
        private void AddTextBox(RenderTreeBuilder builder, int sequence, string placeholder, string value, Action<string> setValue, Expression<Func<string>> valueExpression, bool isPassword = false)
        {
            // Wrapping in a region lets each call restart at 0, so several text boxes on one tab
            // keep distinct, stable frames under the caller's sequences 0, 1, 5 and so on.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-group");
            builder.OpenComponent<SfTextBox>(2);
            builder.AddAttribute(3, "Placeholder", placeholder);
            builder.AddAttribute(4, "FloatLabelType", FloatLabelType.Never);
            builder.AddAttribute(5, "class", "form-control");
            if (isPassword)
            {
                // Sequence 6 is simply left out for non-password boxes; skipping a number is
                // allowed, and the fixed numbering keeps Value and the later attributes matched
                // across renders.
                builder.AddAttribute(6, "Type", InputType.Password);
            }
            builder.AddAttribute(7, "Value", value);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(9, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a bound Yes/No drop down list
        /// </summary>
        private void AddYesNoDropDown(RenderTreeBuilder builder, int sequence, string placeholder, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfDropDownList<string, string>>(0);
            // The list offers only the two strings "Yes" and "No", and the chosen string is
            // written unchanged into the model's string property.
            builder.AddAttribute(1, "DataSource", new string[] { "Yes", "No" });
            builder.AddAttribute(2, "Placeholder", placeholder);
            builder.AddAttribute(3, "FloatLabelType", FloatLabelType.Never);
            builder.AddAttribute(4, "Value", value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(6, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a bound numeric text box inside a form group
        /// </summary>
        private void AddNumericTextBox(RenderTreeBuilder builder, int sequence, string placeholder, int value, Action<int> setValue, Expression<Func<int>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-group");
            builder.OpenComponent<SfNumericTextBox<int>>(2);
            builder.AddAttribute(3, "Placeholder", placeholder);
            builder.AddAttribute(4, "FloatLabelType", FloatLabelType.Never);
            builder.AddAttribute(5, "class", "form-control");
            builder.AddAttribute(6, "Value", value);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
            builder.AddAttribute(8, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a toast positioned at the top center and captures its reference
        /// </summary>
        private static void AddToast(RenderTreeBuilder builder, int sequence, string title, string content, string cssClass, Action<SfToast> captureReference)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfToast>(0);
            builder.AddAttribute(1, "Title", title);
            builder.AddAttribute(2, "Content", content);
            builder.AddAttribute(3, "CssClass", cssClass);
            // The toast hides itself after 5000 milliseconds.
            builder.AddAttribute(4, "Timeout", 5000);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(positionBuilder =>
            {
                positionBuilder.OpenComponent<ToastPosition>(0);
                // Places every toast at the top center of the screen.
                positionBuilder.AddAttribute(1, "X", "Center");
                positionBuilder.AddAttribute(2, "Y", "Top");
                positionBuilder.CloseComponent();
            }));
            // The reference capture is added after all attributes and the child content and before
            // the component closes, the order Blazor's builder requires for captures on a
            // component.
            builder.AddComponentReferenceCapture(6, reference => captureReference((SfToast)reference));
            builder.CloseComponent();
            builder.CloseRegion();
        }
        #endregion

        #region FUNCTIONS
        /// <summary>
        /// Resets the state of the toast and then calls the same event from the base
        /// </summary>
        /// <returns>Task</returns>
        private Task HandleValidSubmitWithToast()
        {
            // Clearing the guard before the base submit runs lets the outcome of this new submit
            // be handled again; without it a second failed save would show no error toast.
            isToastShown = false;
            return base.HandleValidSubmit();
        }

        /// <summary>
        /// Acts on the outcome of a submit once the page has rendered it
        /// </summary>
        /// <returns>Task</returns>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The base hook runs first, so whatever it does after a render is finished before this
            // page checks the outcome flags.
            await base.OnAfterRenderAsync(firstRender);

            // Runs after every render, so the guard lets the outcome of one submit act only once.
            // Without it, each later re-render after a failed save would show the error toast
            // again.
            if (CreateDone && !isToastShown)
            {
                // The guard is set before the awaits below, so a render that finishes while the
                // toast is still being shown finds it set and does nothing.
                isToastShown = true;
                if (HasFailed)
                {
                    // The toast reference exists by now because the toast is rendered on every
                    // pass and captured after the first one, before any submit can happen.
                    // The render has already applied the current error message to the toast.
                    await toastForError!.ShowAsync();
                }
                else
                {
                    // On success the page leaves immediately for the configuration list.
                    navigationManager.NavigateTo("areas/configuration/index/");
                }
            }
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Blazor's dependency injection fills this property when the component is created, and
        /// OnAfterRenderAsync uses it to navigate away after a successful save.
        /// </summary>
        [Inject]
        private NavigationManager navigationManager { get; set; }
        #endregion
    }
}
