/*
 * Renders an edit page for a WELTADOR10 database connector configuration entirely through
 * RenderTreeBuilder calls rather than Razor markup. BuildRenderTree draws a card holding either a
 * loading note or an EditForm bound to the inherited ConnectorConfiguration, then a back link and
 * two toast components. The form splits its fields over a General tab and an Advanced tab. Small
 * helpers emit each text box, Yes/No drop-down, numeric box, tab item and toast from a base
 * sequence number plus fixed offsets. A valid submit clears isToastShown and calls the inherited
 * HandleValidSubmit; once CreateDone is set, BuildCardContent shows one error or success toast per
 * submit, chosen by HasFailed.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Database.WELTADOR10.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Pages;

namespace Elberix.Connector.Database.WELTADOR10.Areas.Configuration.Pages
{
    /// <summary>
    /// The guid constraint lets this page match only when the last segment parses as a GUID, so a
    /// non-GUID id never reaches this component.
    /// </summary>
    [Route("/areas/configuration/edit/{id:guid}")]
    public class Edit : EditBase<WELTADOR10DatabaseConnectorConfiguration>
    {
        /// <summary>
        /// Shared by every Yes/No drop-down. The chosen entry is written back as the string itself,
        /// so the bound properties hold "Yes" or "No" once picked, not a bool.
        /// </summary>
        private static readonly string[] YesNoOptions = { "Yes", "No" };

        /// <summary>
        /// Guards the toast call in BuildCardContent so a result is announced on one render instead
        /// of every re-render; HandleValidSubmitWithToast resets it before each submit.
        /// </summary>
        private bool isToastShown = false;
        /// <summary>
        /// Filled by the reference-capture callbacks passed to AddToast when the toasts render;
        /// both stay null until then.
        /// </summary>
        private SfToast? toastForError;
        private SfToast? toastForSuccess;

        /// <summary>
        /// Sequence numbers are hand-picked constants with gaps left for the ranges that nested
        /// fragments and helpers consume, so diffing matches the same frames from one render to the
        /// next.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfCard>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(2);
                // The null-conditional keeps the header rendering as "Edit " while the
                // configuration is still loading.
                cardBuilder.AddComponentParameter(3, "Title", "Edit " + ConnectorConfiguration?.Name);
                cardBuilder.CloseComponent();
                cardBuilder.AddMarkupContent(4, "\r\n    ");
                cardBuilder.OpenComponent<CardContent>(5);
                cardBuilder.AddAttribute(6, "ChildContent", (RenderFragment)BuildCardContent);
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            // 155 resumes after 154, the last number used inside the Save button's content.
            builder.AddMarkupContent(155, "\r\n\r\n");
            builder.AddMarkupContent(156, "<div><a href=\"areas/configuration/index\">Back to List</a></div>\r\n\r\n");
            // ErrorMessage is read at render time, so the error toast carries whatever message the
            // base class held when this render ran.
            AddToast(builder, 157, "Error", ErrorMessage, "e-toast-danger", value => toastForError = (SfToast)value);
            builder.AddMarkupContent(167, "\r\n");
            AddToast(builder, 168, "Success", "Connector configuration successfully saved", "e-toast-success", value => toastForSuccess = (SfToast)value);
        }

        private void BuildCardContent(RenderTreeBuilder builder)
        {
            // The form must not render before the model arrives, because every field helper
            // dereferences ConnectorConfiguration.
            if (ConnectorConfiguration == null)
            {
                builder.AddMarkupContent(7, "<em>loading...</em>");
                return;
            }

            builder.OpenComponent<EditForm>(8);
            builder.AddComponentParameter(9, "Model", ConnectorConfiguration);
            builder.AddComponentParameter(10, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmitWithToast));
            // The EditContext argument is ignored; the fragment always renders BuildForm, which
            // reads the model directly.
            builder.AddAttribute(11, "ChildContent", (RenderFragment<EditContext>)(context => BuildForm));
            builder.CloseComponent();

            // Once CreateDone is true, the flag lets one toast through per submit. Example: after
            // a failed save, CreateDone and HasFailed are both true, so the first render sets the
            // flag and shows the error toast, and later renders skip this block.
            if (CreateDone && !isToastShown)
            {
                isToastShown = true;
                if (HasFailed)
                {
                    // ShowAsync is not awaited because this method is synchronous; returning here
                    // keeps the success toast from showing as well.
                    toastForError.ShowAsync();
                    return;
                }
                toastForSuccess.ShowAsync();
            }
        }

        private void BuildForm(RenderTreeBuilder builder)
        {
            // DataAnnotationsValidator checks the model's data-annotation attributes, so
            // OnValidSubmit runs only when they pass; ValidationSummary lists the failures.
            builder.OpenComponent<DataAnnotationsValidator>(12);
            builder.CloseComponent();
            builder.AddMarkupContent(13, "\r\n                        ");
            builder.OpenComponent<ValidationSummary>(14);
            builder.CloseComponent();
            builder.AddMarkupContent(15, "\r\n                        ");
            builder.OpenComponent<SfTab>(16);
            builder.AddComponentParameter(17, "CssClass", "tab-adaptive");
            builder.AddAttribute(18, "ChildContent", (RenderFragment)BuildTabs);
            builder.CloseComponent();
            // 149 resumes after the numbers used by the tab items inside BuildTabs.
            builder.AddMarkupContent(149, "\r\n                        ");
            builder.OpenComponent<SfButton>(150);
            builder.AddComponentParameter(151, "Type", "submit");
            builder.AddComponentParameter(152, "CssClass", "btn btn-primary");
            builder.AddAttribute(153, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(154, "Save")));
            builder.CloseComponent();
        }

        private void BuildTabs(RenderTreeBuilder builder)
        {
            // Both tab transitions use AnimationEffect.None, so switching tabs is not animated.
            builder.OpenComponent<TabAnimationSettings>(19);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(animationBuilder =>
            {
                animationBuilder.OpenComponent<TabAnimationNext>(21);
                animationBuilder.AddComponentParameter(22, "Effect", AnimationEffect.None);
                animationBuilder.CloseComponent();
                animationBuilder.AddMarkupContent(23, "\r\n                                ");
                animationBuilder.OpenComponent<TabAnimationPrevious>(24);
                animationBuilder.AddComponentParameter(25, "Effect", AnimationEffect.None);
                animationBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(26, "\r\n                            ");
            builder.OpenComponent<TabItems>(27);
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(itemsBuilder =>
            {
                AddTabItem(itemsBuilder, 29, "General", BuildGeneralTab);
                itemsBuilder.AddMarkupContent(94, "\r\n                                ");
                AddTabItem(itemsBuilder, 95, "Advanced", BuildAdvancedTab);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Consumes sequence through sequence + 4. The header goes into ChildContent as a
        /// TabHeader, while the body is passed as ContentTemplate so the fields render inside the
        /// tab panel.
        /// </summary>
        private static void AddTabItem(RenderTreeBuilder builder, int sequence, string headerText, RenderFragment content)
        {
            builder.OpenComponent<TabItem>(sequence);
            builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<TabHeader>(sequence + 2);
                headerBuilder.AddComponentParameter(sequence + 3, "Text", headerText);
                headerBuilder.CloseComponent();
            }));
            builder.AddAttribute(sequence + 4, "ContentTemplate", content);
            builder.CloseComponent();
        }

        private void BuildGeneralTab(RenderTreeBuilder builder)
        {
            // Each field passes its current value, a setter and an expression naming the property,
            // the same triple that @bind-Value generates; the expression lets validation messages
            // attach to that property.
            AddTextBox(builder, 34, "Name", ConnectorConfiguration.Name,
                value => ConnectorConfiguration.Name = value, () => ConnectorConfiguration.Name);
            builder.AddMarkupContent(43, "\r\n                                        ");
            // The label says Server but the value is stored in Instance; likewise, Global User ID
            // below is stored in Username.
            AddTextBox(builder, 44, "Server", ConnectorConfiguration.Instance,
                value => ConnectorConfiguration.Instance = value, () => ConnectorConfiguration.Instance);
            builder.AddMarkupContent(53, "\r\n                                        ");
            AddYesNoDropDown(builder, 54, "Use OpenID Login", ConnectorConfiguration.UseOpenIdLogin,
                value => ConnectorConfiguration.UseOpenIdLogin = value, () => ConnectorConfiguration.UseOpenIdLogin);
            builder.AddMarkupContent(63, "\r\n                                        ");
            AddTextBox(builder, 64, "Global User ID", ConnectorConfiguration.Username,
                value => ConnectorConfiguration.Username = value, () => ConnectorConfiguration.Username);
            builder.AddMarkupContent(73, "\r\n                                        ");
            // isPassword makes this box mask its input as a password field.
            AddTextBox(builder, 74, "Global Password", ConnectorConfiguration.Password,
                value => ConnectorConfiguration.Password = value, () => ConnectorConfiguration.Password, isPassword: true);
            builder.AddMarkupContent(84, "\r\n                                        ");
            // Tags are kept as one comma-separated string; this page does no splitting.
            AddTextBox(builder, 85, "Tags (separate tags with comma)", ConnectorConfiguration.Tags,
                value => ConnectorConfiguration.Tags = value, () => ConnectorConfiguration.Tags);
        }

        private void BuildAdvancedTab(RenderTreeBuilder builder)
        {
            AddYesNoDropDown(builder, 100, "Run as Flow User:", ConnectorConfiguration.RunAsFlowUser,
                value => ConnectorConfiguration.RunAsFlowUser = value, () => ConnectorConfiguration.RunAsFlowUser);
            builder.AddMarkupContent(109, "\r\n                                        ");
            AddTextBox(builder, 110, "Initialization Command", ConnectorConfiguration.InitializationCommand,
                value => ConnectorConfiguration.InitializationCommand = value, () => ConnectorConfiguration.InitializationCommand);
            builder.AddMarkupContent(119, "\r\n                                        ");
            AddTextBox(builder, 120, "Cleanup Command", ConnectorConfiguration.CleanupCommand,
                value => ConnectorConfiguration.CleanupCommand = value, () => ConnectorConfiguration.CleanupCommand);
            builder.AddMarkupContent(129, "\r\n                                        ");
            // No Min or Max parameter is passed to either numeric box; the labels give the unit as
            // seconds.
            AddNumericTextBox(builder, 130, "Command Timeout (seconds)", ConnectorConfiguration.CommandTimeout,
                value => ConnectorConfiguration.CommandTimeout = value, () => ConnectorConfiguration.CommandTimeout);
            builder.AddMarkupContent(139, "\r\n                                        ");
            AddNumericTextBox(builder, 140, "Connection Timeout (seconds)", ConnectorConfiguration.ConnectionTimeout,
                value => ConnectorConfiguration.ConnectionTimeout = value, () => ConnectorConfiguration.ConnectionTimeout);
        }

        /// <summary>
        /// Consumes sequence through sequence + 9, wrapping an SfTextBox in a form-group div. When
        /// isPassword is false, + 6 stays unused, so the frames after it keep the same numbers
        /// either way.
        /// </summary>
        private void AddTextBox(RenderTreeBuilder builder, int sequence, string placeholder, string value,
            Action<string> setValue, Expression<Func<string>> valueExpression, bool isPassword = false)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "form-group");
            builder.OpenComponent<SfTextBox>(sequence + 2);
            builder.AddComponentParameter(sequence + 3, "Placeholder", placeholder);
            builder.AddComponentParameter(sequence + 4, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(sequence + 5, "class", "form-control");
            if (isPassword)
            {
                builder.AddComponentParameter(sequence + 6, "Type", InputType.Password);
            }
            builder.AddComponentParameter(sequence + 7, "Value", value);
            // setValue writes the new text into the model. Creating the callback against this
            // component makes it re-render after the change.
            builder.AddComponentParameter(sequence + 8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(sequence + 9, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Same layout as AddTextBox, but uses an SfDropDownList over YesNoOptions; consumes
        /// sequence through sequence + 8.
        /// </summary>
        private void AddYesNoDropDown(RenderTreeBuilder builder, int sequence, string placeholder, string value,
            Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "form-group");
            builder.OpenComponent<SfDropDownList<string, string>>(sequence + 2);
            builder.AddComponentParameter(sequence + 3, "DataSource", YesNoOptions);
            builder.AddComponentParameter(sequence + 4, "Placeholder", placeholder);
            builder.AddComponentParameter(sequence + 5, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(sequence + 6, "Value", value);
            builder.AddComponentParameter(sequence + 7, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(sequence + 8, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Mirrors AddTextBox for int values, consuming sequence through sequence + 8.
        /// </summary>
        private void AddNumericTextBox(RenderTreeBuilder builder, int sequence, string placeholder, int value,
            Action<int> setValue, Expression<Func<int>> valueExpression)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "form-group");
            builder.OpenComponent<SfNumericTextBox<int>>(sequence + 2);
            builder.AddComponentParameter(sequence + 3, "Placeholder", placeholder);
            builder.AddComponentParameter(sequence + 4, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(sequence + 5, "class", "form-control");
            builder.AddComponentParameter(sequence + 6, "Value", value);
            builder.AddComponentParameter(sequence + 7, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
            builder.AddComponentParameter(sequence + 8, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Consumes sequence through sequence + 9. Timeout is in milliseconds, so each toast hides
        /// after five seconds, and ToastPosition places it at the top centre. captureReference
        /// returns the SfToast instance so BuildCardContent can call ShowAsync on it later.
        /// </summary>
        private static void AddToast(RenderTreeBuilder builder, int sequence, string title, string content,
            string cssClass, Action<object> captureReference)
        {
            builder.OpenComponent<SfToast>(sequence);
            builder.AddComponentParameter(sequence + 1, "Title", title);
            builder.AddComponentParameter(sequence + 2, "Content", content);
            builder.AddComponentParameter(sequence + 3, "CssClass", cssClass);
            builder.AddComponentParameter(sequence + 4, "Timeout", 5000);
            builder.AddAttribute(sequence + 5, "ChildContent", (RenderFragment)(positionBuilder =>
            {
                positionBuilder.OpenComponent<ToastPosition>(sequence + 6);
                positionBuilder.AddComponentParameter(sequence + 7, "X", "Center");
                positionBuilder.AddComponentParameter(sequence + 8, "Y", "Top");
                positionBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(sequence + 9, captureReference);
            builder.CloseComponent();
        }

        /// <summary>
        /// Registered as OnValidSubmit in place of the base handler so the flag is cleared first.
        /// Without this reset, a second save on the same page would never show its toast.
        /// </summary>
        private Task HandleValidSubmitWithToast()
        {
            isToastShown = false;

            return base.HandleValidSubmit();
        }
    }
}
