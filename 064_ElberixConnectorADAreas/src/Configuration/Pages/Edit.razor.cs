/*
 * Builds a Blazor edit page for an AD connector configuration by hand-writing the render tree
 * instead of using markup. The page shows a loading placeholder until the base class has set
 * ConnectorConfiguration. It then renders a validated form of text fields bound to that model.
 * OnParametersSetAsync loads the partner-specific properties into specificValues and fills in each
 * partner's stored value, and RenderFields shows one of those properties as a Yes/No select per
 * partner. When the validation hook runs and the base check comes back blank, every loaded partner
 * value is written back through the repository.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Pages;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Notifications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.AD.Areas.Configuration.Pages
{
    /// <summary>
    /// The guid constraint means only URLs whose last segment parses as a Guid reach this page.
    /// </summary>
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/areas/configuration/edit/{id:guid}")]
    public class Edit : EditBase<Model.ADConnectorConfiguration>
    {
        /// <summary>
        /// Used in both directions: values are read per configuration Id, configuration element and
        /// partner Id on load, and written with the same key on validation.
        /// </summary>
        [Inject] private Service.Core.Areas.Configuration.Repositories.IPartnerSpecificSettingRepository PartnerSpecificSettingRepository { get; set; }

        /// <summary>
        /// Starts as an empty list so RenderFields shows its loading text, rather than failing,
        /// until OnParametersSetAsync replaces it.
        /// </summary>
        protected List<PartnerDependentProperty> specificValues = new List<PartnerDependentProperty>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (ConnectorConfiguration == null)
            {
                builder.AddMarkupContent(0, "<em>loading...</em>");
            }
            else
            {
                builder.OpenComponent<EditForm>(1);
                builder.AddAttribute(2, "Model", ConnectorConfiguration);
                // EditForm calls HandleValidSubmit only after its validators report no errors.
                builder.AddAttribute(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
                // The EditContext argument is ignored and RenderForm reads ConnectorConfiguration
                // directly.
                builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => RenderForm));
                builder.CloseComponent();

                // Sequence numbers stay fixed constants so the diff can match frames between
                // renders. Each nested fragment has its own frames, so these numbers only need to
                // be unique within this builder.
                builder.OpenElement(115, "div");
                builder.AddAttribute(116, "class", "card-section");
                builder.OpenComponent<SfMessage>(117);
                builder.AddAttribute(118, "ShowIcon", true);
                builder.AddAttribute(119, "ShowCloseIcon", true);
                builder.AddAttribute(120, "Severity", MessageSeverity);
                builder.AddAttribute(121, "Variant", MessageVariant.Filled);
                builder.AddAttribute(122, "Visible", ShowInformationMessage);
                // Writing the flag back means that closing the message through its close icon
                // keeps it hidden on later renders.
                builder.AddAttribute(123, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowInformationMessage = value));
                builder.AddAttribute(124, "ChildContent", (RenderFragment)(message => message.AddContent(125, InformationMessageText)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // The back link is outside the if/else, so it shows in both the loading and the loaded
            // state.
            builder.AddMarkupContent(126, "<div><a href=\"areas/configuration/index\">Back to List</a></div>");
        }

        private void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "col-12");
            builder.OpenElement(9, "div");
            builder.OpenComponent<SfCard>(10);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)RenderCard);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(106, "div");
            builder.AddAttribute(107, "class", "card-section");
            builder.OpenComponent<SfButton>(108);
            builder.AddAttribute(109, "IconCss", "e-icons e-save");
            builder.AddAttribute(110, "IsPrimary", false);
            builder.AddAttribute(111, "ChildContent", (RenderFragment)(content => content.AddContent(112, "Save")));
            builder.CloseComponent();
            // These three closes end the card-section div, the col-12 div and the row div, in that
            // order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(113, "\n<br>");
        }

        private void RenderCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CardHeader>(12);
            // The title is rebuilt from Name on each render, so edits to the Name field show up in
            // the header.
            builder.AddAttribute(13, "Title", "Edit " + ConnectorConfiguration.Name);
            builder.CloseComponent();
            builder.OpenComponent<CardContent>(15);
            builder.AddAttribute(16, "ChildContent", (RenderFragment)RenderFields);
            builder.CloseComponent();
        }

        private void RenderFields(RenderTreeBuilder builder)
        {
            // DataAnnotationsValidator checks the model's data-annotation attributes, and
            // ValidationSummary lists the resulting messages.
            builder.OpenComponent<DataAnnotationsValidator>(17);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(19);
            builder.CloseComponent();

            builder.OpenElement(21, "div");
            // Each call passes a distinct outer sequence (22, 30, 38, …). AddTextField opens a
            // region, so the inner numbers restart at 0 and never clash between fields.
            AddTextField(builder, 22, "Name:", "Enter name of configuration",
                ConnectorConfiguration.Name, value => ConnectorConfiguration.Name = value, () => ConnectorConfiguration.Name);
            AddTextField(builder, 30, "Description:", "Enter (optional) description",
                ConnectorConfiguration.Description, value => ConnectorConfiguration.Description = value, () => ConnectorConfiguration.Description);
            AddTextField(builder, 38, "LDAP Path:", "Enter LDAP path",
                ConnectorConfiguration.LDAPPath, value => ConnectorConfiguration.LDAPPath = value, () => ConnectorConfiguration.LDAPPath);
            AddTextField(builder, 46, "Domain name:", "Enter domain name",
                ConnectorConfiguration.DomainName, value => ConnectorConfiguration.DomainName = value, () => ConnectorConfiguration.DomainName);
            AddTextField(builder, 54, "LDAP User:", "Enter user ",
                ConnectorConfiguration.LDAPUser, value => ConnectorConfiguration.LDAPUser = value, () => ConnectorConfiguration.LDAPUser);
            AddTextField(builder, 62, "LDAP Password:", "Enter  password for user",
                ConnectorConfiguration.LDAPPassword, value => ConnectorConfiguration.LDAPPassword = value, () => ConnectorConfiguration.LDAPPassword, true);
            // Passing a null placeholder makes AddTextField skip the Placeholder attribute
            // entirely.
            AddTextField(builder, 71, "Tags (separate tags with comma):", null,
                ConnectorConfiguration.Tags, value => ConnectorConfiguration.Tags = value, () => ConnectorConfiguration.Tags);
            builder.CloseElement();

            builder.OpenElement(78, "p");
            // An empty list is treated the same as one that is not loaded yet.
            if (specificValues != null && specificValues.Any())
            {
                // First throws if no loaded property has this element Guid. Only this property is
                // displayed, although OnConfigurationValidationNeeded saves every entry in
                // specificValues.
                var specificValue = specificValues.First(s => s.ConfigurationElement == Guid.Parse("C7A795F0-C47B-4AA2-929D-3596E79EF849"));

                builder.OpenComponent<SfAccordion>(79);
                builder.AddAttribute(80, "ChildContent", (RenderFragment)(accordion =>
                {
                    accordion.OpenComponent<AccordionItems>(81);
                    accordion.AddAttribute(82, "ChildContent", (RenderFragment)(items =>
                    {
                        items.OpenComponent<AccordionItem>(83);
                        items.AddAttribute(84, "Expanded", true);
                        items.AddAttribute(85, "HeaderTemplate", (RenderFragment)(header => header.AddContent(86, specificValue.DisplayName)));
                        items.AddAttribute(87, "ContentTemplate", (RenderFragment)(content => RenderPartnerValues(content, specificValue)));
                        items.CloseComponent();
                    }));
                    accordion.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(104, "<em>loading...</em>");
            }
            builder.CloseElement();
        }

        private void AddTextField(RenderTreeBuilder builder, int sequence, string label, string placeholder, string value,
            Action<string> setValue, Expression<Func<string>> valueExpression, bool isPassword = false)
        {
            // The region gives this helper its own sequence space, so the inner numbers 0–7 can
            // repeat on every call.
            builder.OpenRegion(sequence);
            builder.AddMarkupContent(0, $"<b>{label}</b>\n");
            builder.OpenElement(1, "p");
            builder.OpenComponent<SfTextBox>(2);
            // Type is set only for the password field, so the other fields keep the SfTextBox
            // default.
            if (isPassword)
            {
                builder.AddAttribute(3, "Type", InputType.Password);
            }
            if (placeholder != null)
            {
                builder.AddAttribute(4, "Placeholder", placeholder);
            }
            builder.AddAttribute(5, "Value", value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            // ValueExpression identifies the bound property, so validation messages can be tied to
            // this field.
            builder.AddAttribute(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderPartnerValues(RenderTreeBuilder builder, PartnerDependentProperty specificValue)
        {
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "m-2");
            // Each partner gets a bold name and a select. The fixed sequence numbers repeat on
            // every loop pass, and frames are matched by position because no keys are set.
            foreach (var partnerValue in specificValue.PartnerValues)
            {
                builder.OpenElement(90, "b");
                builder.AddContent(91, partnerValue.Partner.Name);
                builder.CloseElement();

                builder.OpenElement(93, "select");
                builder.AddAttribute(94, "class", "form-control selectpicker");
                // FormatValue turns the stored value into the string the select compares against
                // its option values.
                builder.AddAttribute(95, "value", BindConverter.FormatValue(partnerValue.Value));
                // The binder assigns the selected string to this iteration's partnerValue, because
                // a C# foreach variable is fresh on each pass.
                builder.AddAttribute(96, "onchange", EventCallback.Factory.CreateBinder(this, value => partnerValue.Value = value, partnerValue.Value));
                // This tells the renderer that onchange updates the value attribute, so the
                // rendered value stays in step with the selection.
                builder.SetUpdatesAttributeName("value");
                // Only "Yes" and "No" are offered, so a stored value that is neither matches no
                // option.
                foreach (var option in new[] { "Yes", "No" })
                {
                    builder.OpenElement(97, "option");
                    builder.AddAttribute(98, "value", option);
                    builder.AddContent(99, option);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        protected override async Task OnParametersSetAsync()
        {
            // The base class runs first, and then specificValues is replaced on every parameter
            // set.
            await base.OnParametersSetAsync();

            this.specificValues = await GetPartnerSpecificProperties();

            foreach (var specificValue in this.specificValues)
            {
                foreach (var p in specificValue.PartnerValues)
                {
                    // This makes one awaited repository call per partner per property, in
                    // sequence, using the page's own cts token rather than a caller-supplied one.
                    p.Value = await PartnerSpecificSettingRepository.GetPartnerSpecificSettingValue(this.Id, specificValue.ConfigurationElement,p.Partner.Id, this.cts.Token);
                }
            }
        }

        protected override async Task<string> OnConfigurationValidationNeeded(CancellationToken cancellationToken)
        {
            var baseValidation = await base.OnConfigurationValidationNeeded(cancellationToken);

            // A non-blank base result is returned unchanged, and no partner settings are saved.
            if (!String.IsNullOrWhiteSpace(baseValidation))
            {
                return baseValidation;
            }

            foreach (var specificValue in this.specificValues)
            {
                foreach (var p in specificValue.PartnerValues)
                {
                    // Saves run one at a time with the caller's token. An exception or
                    // cancellation here stops the remaining saves.
                    await this.PartnerSpecificSettingRepository.SetPartnerSpecificSetting(this.Id, specificValue.ConfigurationElement, p.Partner.Id, p.Value, cancellationToken);
                }
            }

            // An empty string is returned only after every partner value has been written.
            return String.Empty;
        }
    }
}
