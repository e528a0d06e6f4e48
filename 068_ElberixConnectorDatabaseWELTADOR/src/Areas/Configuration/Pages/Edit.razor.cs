/*
 * Builds the edit page for a WELTADOR9 database connector configuration directly with
 * RenderTreeBuilder calls instead of Razor markup. BuildRenderTree shows a loading placeholder
 * until the inherited ConnectorConfiguration is set. It then wraps everything in an EditForm whose
 * model is that object and passes rendering down a chain of render fragments: BuildForm draws the
 * card, BuildCardContent adds validation, tabs and the save button, and BuildTabs delegates to
 * BuildGeneralTab and BuildAdvancedTab. Every input writes straight into that one
 * ConnectorConfiguration instance through its ValueChanged callback, and a valid submit goes to
 * the inherited HandleValidSubmit. The message banner below the form reads the inherited
 * MessageSeverity, ShowInformationMessage and InformationMessageText.
 */
namespace Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Pages;

using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Elberix.Connector.Service.Core.Areas.Configuration.Pages;
using Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;

/// <summary>
/// The guid constraint means only URLs whose last segment parses as a GUID match this page; any
/// other id value does not match this route at all.
/// </summary>
[Route("/areas/configuration/edit/{id:guid}")]
public class Edit : EditBase<WELTADOR9DatabaseConnectorConfiguration>
{
    /// <summary>
    /// Each sequence number passed to the builder must stay tied to its call site because the
    /// renderer diffs frames by these numbers. Numbers 5 to 144 are used by the nested fragment
    /// methods, which is why this method jumps from 4 to 145.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Null means the configuration is not available yet, so only the placeholder and the back
        // link render. The form must not be built in this state because every fragment below
        // dereferences ConnectorConfiguration.
        if (ConnectorConfiguration == null)
        {
            builder.AddMarkupContent(0, "<em>loading...</em>");
        }
        else
        {
            builder.OpenComponent<EditForm>(1);
            builder.AddComponentParameter(2, "Model", ConnectorConfiguration);
            // EditForm invokes this callback only after validation of the model succeeds; an
            // invalid submit instead shows errors through the validator and summary rendered in
            // BuildCardContent.
            builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
            // The EditContext supplied by EditForm is ignored here. BuildForm reads
            // ConnectorConfiguration directly, which is the same object passed as Model, so both
            // views of the data stay identical.
            builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => BuildForm));
            builder.CloseComponent();

            // The banner sits outside the EditForm, so it is unaffected by validation state and
            // keeps its visibility across submits until it is closed.
            builder.OpenElement(145, "div");
            builder.AddAttribute(146, "class", "card-section");
            builder.OpenComponent<SfMessage>(147);
            builder.AddComponentParameter(148, "ShowIcon", true);
            builder.AddComponentParameter(149, "ShowCloseIcon", true);
            builder.AddComponentParameter(150, "Severity", MessageSeverity);
            builder.AddComponentParameter(151, "Variant", MessageVariant.Filled);
            builder.AddComponentParameter(152, "Visible", ShowInformationMessage);
            // Closing the banner with its close icon reports false here, so ShowInformationMessage
            // is updated and later renders keep the banner hidden instead of restoring the old
            // value.
            builder.AddComponentParameter(153, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowInformationMessage = value));
            // The banner body is just the inherited InformationMessageText; its colour and icon
            // come from MessageSeverity.
            builder.AddAttribute(154, "ChildContent", (RenderFragment)(messageBuilder => messageBuilder.AddContent(155, InformationMessageText)));
            builder.CloseComponent();
            builder.CloseElement();
        }
        // Rendered in both branches, so the user can leave the page even while the configuration
        // is still loading.
        builder.AddMarkupContent(156, "<div><a href=\"areas/configuration/index\">Back to List</a></div>");
    }

    /// <summary>
    /// Runs inside the EditForm's child content, so everything rendered from here down shares the
    /// form's EditContext.
    /// </summary>
    private void BuildForm(RenderTreeBuilder formBuilder)
    {
        formBuilder.OpenComponent<SfCard>(5);
        formBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(cardBuilder =>
        {
            cardBuilder.OpenComponent<CardHeader>(7);
            // String concatenation treats a null Name as empty, giving the title "Edit " rather
            // than an exception. Because it reads the live model, the title follows edits to Name
            // on the next render.
            cardBuilder.AddComponentParameter(8, "Title", "Edit " + ConnectorConfiguration.Name);
            cardBuilder.CloseComponent();
            // Whitespace-only markup between components; it only affects spacing text nodes, not
            // any field behaviour.
            cardBuilder.AddMarkupContent(9, "\r\n        ");
            cardBuilder.OpenComponent<CardContent>(10);
            cardBuilder.AddAttribute(11, "ChildContent", (RenderFragment)BuildCardContent);
            cardBuilder.CloseComponent();
        }));
        formBuilder.CloseComponent();
    }

    private void BuildCardContent(RenderTreeBuilder contentBuilder)
    {
        // The validator and the summary both depend on the EditContext cascaded by the enclosing
        // EditForm, which is why they must be rendered inside it. The validator checks the model's
        // data annotation attributes, and the summary lists every failure at once.
        contentBuilder.OpenComponent<DataAnnotationsValidator>(12);
        contentBuilder.CloseComponent();
        contentBuilder.AddMarkupContent(13, "\r\n            ");
        contentBuilder.OpenComponent<ValidationSummary>(14);
        contentBuilder.CloseComponent();
        contentBuilder.AddMarkupContent(15, "\r\n                ");
        // Both tabs live inside one form, so fields on the tab that is not showing are still
        // validated and submitted together with the visible ones.
        contentBuilder.OpenComponent<SfTab>(16);
        contentBuilder.AddComponentParameter(17, "CssClass", "tab-adaptive");
        contentBuilder.AddAttribute(18, "ChildContent", (RenderFragment)BuildTabs);
        contentBuilder.CloseComponent();
        contentBuilder.AddMarkupContent(139, "\r\n                        ");
        // No click handler is attached to this button; the only save path on this page is the form
        // submission that ends in HandleValidSubmit.
        contentBuilder.OpenComponent<SfButton>(140);
        contentBuilder.AddComponentParameter(141, "IconCss", "e-icons e-save");
        contentBuilder.AddComponentParameter(142, "CssClass", "btn btn-primary");
        contentBuilder.AddAttribute(143, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(144, "Save")));
        contentBuilder.CloseComponent();
    }

    private void BuildTabs(RenderTreeBuilder tabBuilder)
    {
        // Setting both the next and previous effects to None makes tab switches immediate in
        // either direction.
        tabBuilder.OpenComponent<TabAnimationSettings>(19);
        tabBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(animationBuilder =>
        {
            animationBuilder.OpenComponent<TabAnimationNext>(21);
            animationBuilder.AddComponentParameter(22, "Effect", AnimationEffect.None);
            animationBuilder.CloseComponent();
            animationBuilder.AddMarkupContent(23, "\r\n                        ");
            animationBuilder.OpenComponent<TabAnimationPrevious>(24);
            animationBuilder.AddComponentParameter(25, "Effect", AnimationEffect.None);
            animationBuilder.CloseComponent();
        }));
        tabBuilder.CloseComponent();
        tabBuilder.AddMarkupContent(26, "\r\n                    ");
        tabBuilder.OpenComponent<TabItems>(27);
        tabBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(itemsBuilder =>
        {
            // The tab header is passed as child content, while the tab body goes in
            // ContentTemplate below.
            itemsBuilder.OpenComponent<TabItem>(29);
            itemsBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<TabHeader>(31);
                headerBuilder.AddComponentParameter(32, "Text", "General");
                headerBuilder.CloseComponent();
            }));
            itemsBuilder.AddAttribute(33, "ContentTemplate", (RenderFragment)BuildGeneralTab);
            itemsBuilder.CloseComponent();
            itemsBuilder.AddMarkupContent(84, "\r\n                                ");
            itemsBuilder.OpenComponent<TabItem>(85);
            itemsBuilder.AddAttribute(86, "ChildContent", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<TabHeader>(87);
                headerBuilder.AddComponentParameter(88, "Text", "Advanced");
                headerBuilder.CloseComponent();
            }));
            itemsBuilder.AddAttribute(89, "ContentTemplate", (RenderFragment)BuildAdvancedTab);
            itemsBuilder.CloseComponent();
        }));
        tabBuilder.CloseComponent();
    }

    /// <summary>
    /// Each field here follows the same pattern. Value supplies the current model property,
    /// ValueChanged writes the user's input back onto ConnectorConfiguration, and ValueExpression
    /// names the property so form validation can attach its messages to that field. Dropping
    /// ValueExpression would break that link for the field.
    /// </summary>
    private void BuildGeneralTab(RenderTreeBuilder builder)
    {
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "form-group");
        builder.OpenComponent<SfTextBox>(36);
        builder.AddComponentParameter(37, "Placeholder", "Name");
        builder.AddComponentParameter(38, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(39, "class", "form-control");
        builder.AddComponentParameter(40, "Value", ConnectorConfiguration.Name);
        builder.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ConnectorConfiguration.Name = value));
        builder.AddComponentParameter(42, "ValueExpression", (Expression<Func<string>>)(() => ConnectorConfiguration.Name));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(43, "\r\n                                        ");

        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "form-group");
        builder.OpenComponent<SfTextBox>(46);
        // The field labelled Server reads and writes the Instance property.
        builder.AddComponentParameter(47, "Placeholder", "Server");
        builder.AddComponentParameter(48, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(49, "class", "form-control");
        builder.AddComponentParameter(50, "Value", ConnectorConfiguration.Instance);
        builder.AddComponentParameter(51, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ConnectorConfiguration.Instance = value));
        builder.AddComponentParameter(52, "ValueExpression", (Expression<Func<string>>)(() => ConnectorConfiguration.Instance));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(53, "\r\n                                        ");

        builder.OpenElement(54, "div");
        builder.AddAttribute(55, "class", "form-group");
        builder.OpenComponent<SfTextBox>(56);
        // The field labelled Global User ID is bound to the Username property.
        builder.AddComponentParameter(57, "Placeholder", "Global User ID");
        builder.AddComponentParameter(58, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(59, "class", "form-control");
        builder.AddComponentParameter(60, "Value", ConnectorConfiguration.Username);
        builder.AddComponentParameter(61, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ConnectorConfiguration.Username = value));
        builder.AddComponentParameter(62, "ValueExpression", (Expression<Func<string>>)(() => ConnectorConfiguration.Username));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(63, "\r\n                                        ");

        builder.OpenElement(64, "div");
        builder.AddAttribute(65, "class", "form-group");
        builder.OpenComponent<SfTextBox>(66);
        builder.AddComponentParameter(67, "Placeholder", "Global Password");
        builder.AddComponentParameter(68, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(69, "class", "form-control");
        // The Password type only masks the characters on screen; the value is still written to
        // ConnectorConfiguration.Password as plain text, like every other field.
        builder.AddComponentParameter(70, "Type", InputType.Password);
        builder.AddComponentParameter(71, "Value", ConnectorConfiguration.Password);
        builder.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ConnectorConfiguration.Password = value));
        builder.AddComponentParameter(73, "ValueExpression", (Expression<Func<string>>)(() => ConnectorConfiguration.Password));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(74, "\r\n                                        ");

        builder.OpenElement(75, "div");
        builder.AddAttribute(76, "class", "form-group");
        builder.OpenComponent<SfTextBox>(77);
        // Tags stays a single string and this page does not split it. Input such as "prod, east"
        // is stored exactly as typed, including the space after the comma.
        builder.AddComponentParameter(78, "Placeholder", "Tags (separate tags with comma)");
        builder.AddComponentParameter(79, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(80, "class", "form-control");
        builder.AddComponentParameter(81, "Value", ConnectorConfiguration.Tags);
        builder.AddComponentParameter(82, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ConnectorConfiguration.Tags = value));
        builder.AddComponentParameter(83, "ValueExpression", (Expression<Func<string>>)(() => ConnectorConfiguration.Tags));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Uses the same Value, ValueChanged and ValueExpression binding as the General tab, with one
    /// dropdown, two text fields and two numeric fields.
    /// </summary>
    private void BuildAdvancedTab(RenderTreeBuilder builder)
    {
        builder.OpenElement(90, "div");
        builder.AddAttribute(91, "class", "form-group");
        builder.OpenComponent<SfDropDownList<string, string>>(92);
        // RunAsFlowUser is a string property, so the stored value is the literal text "Yes" or
        // "No" rather than a boolean.
        builder.AddComponentParameter(93, "DataSource", new[] { "Yes", "No" });
        builder.AddComponentParameter(94, "Placeholder", "Run as Flow User:");
        builder.AddComponentParameter(95, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(96, "Value", ConnectorConfiguration.RunAsFlowUser);
        builder.AddComponentParameter(97, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ConnectorConfiguration.RunAsFlowUser = value));
        builder.AddComponentParameter(98, "ValueExpression", (Expression<Func<string>>)(() => ConnectorConfiguration.RunAsFlowUser));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(99, "\r\n                                        ");

        builder.OpenElement(100, "div");
        builder.AddAttribute(101, "class", "form-group");
        builder.OpenComponent<SfTextBox>(102);
        // The initialization and cleanup commands are stored as free text; this page does no
        // parsing or checking of their content.
        builder.AddComponentParameter(103, "Placeholder", "Initialization Command");
        builder.AddComponentParameter(104, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(105, "class", "form-control");
        builder.AddComponentParameter(106, "Value", ConnectorConfiguration.InitializationCommand);
        builder.AddComponentParameter(107, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ConnectorConfiguration.InitializationCommand = value));
        builder.AddComponentParameter(108, "ValueExpression", (Expression<Func<string>>)(() => ConnectorConfiguration.InitializationCommand));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(109, "\r\n                                        ");

        builder.OpenElement(110, "div");
        builder.AddAttribute(111, "class", "form-group");
        builder.OpenComponent<SfTextBox>(112);
        builder.AddComponentParameter(113, "Placeholder", "Cleanup Command");
        builder.AddComponentParameter(114, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(115, "class", "form-control");
        builder.AddComponentParameter(116, "Value", ConnectorConfiguration.CleanupCommand);
        builder.AddComponentParameter(117, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ConnectorConfiguration.CleanupCommand = value));
        builder.AddComponentParameter(118, "ValueExpression", (Expression<Func<string>>)(() => ConnectorConfiguration.CleanupCommand));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(119, "\r\n                                        ");

        builder.OpenElement(120, "div");
        builder.AddAttribute(121, "class", "form-group");
        // Both timeouts are int properties bound through a numeric box with no minimum or maximum
        // set here. Values such as 0 or -5 are therefore accepted by this control, and only the
        // validator can reject them.
        builder.OpenComponent<SfNumericTextBox<int>>(122);
        builder.AddComponentParameter(123, "Placeholder", "Command Timeout (seconds)");
        builder.AddComponentParameter(124, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(125, "class", "form-control");
        builder.AddComponentParameter(126, "Value", ConnectorConfiguration.CommandTimeout);
        builder.AddComponentParameter(127, "ValueChanged", EventCallback.Factory.Create<int>(this, value => ConnectorConfiguration.CommandTimeout = value));
        builder.AddComponentParameter(128, "ValueExpression", (Expression<Func<int>>)(() => ConnectorConfiguration.CommandTimeout));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(129, "\r\n                                        ");

        builder.OpenElement(130, "div");
        builder.AddAttribute(131, "class", "form-group");
        builder.OpenComponent<SfNumericTextBox<int>>(132);
        // The unit of seconds is stated only by this label; the value is stored as a plain int.
        builder.AddComponentParameter(133, "Placeholder", "Connection Timeout (seconds)");
        builder.AddComponentParameter(134, "FloatLabelType", FloatLabelType.Always);
        builder.AddComponentParameter(135, "class", "form-control");
        builder.AddComponentParameter(136, "Value", ConnectorConfiguration.ConnectionTimeout);
        builder.AddComponentParameter(137, "ValueChanged", EventCallback.Factory.Create<int>(this, value => ConnectorConfiguration.ConnectionTimeout = value));
        builder.AddComponentParameter(138, "ValueExpression", (Expression<Func<int>>)(() => ConnectorConfiguration.ConnectionTimeout));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
