/*
 * Renders the general settings form of a Db2 connector configuration by building a Blazor render
 * tree in code instead of Razor markup. Each input is a Radzen component bound two-way to a
 * property of the shared ConnectorConfiguration parameter. Value supplies the current value,
 * ValueChanged writes edits straight back into that object, and ValueExpression names the field
 * for form validation. Each field row sits in its own render-tree region, built from OpenRow, one
 * input and CloseRow. A new configuration has its fields cleared before the first render.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Database.Db2.Areas.Configuration.Model;
using Radzen.Blazor;

namespace Elberix.Connector.Database.Db2.Areas.Configuration.Components
{
    public class GeneralComponent : ComponentBase
    {
        [Parameter]
        public Db2DatabaseConnectorConfiguration ConnectorConfiguration { get; set; } = null!;

        [Parameter]
        public bool IsNew { get; set; }

        public string ConfigurationName { get; set; } = null!;
        public int SelectedValue { get; set; } = 1;

        /// <summary>
        /// Runs once before the first render, so a new configuration's inputs start from these
        /// cleared values. An existing configuration is shown as passed in, and Tags is left
        /// untouched in both cases.
        /// </summary>
        protected override void OnInitialized()
        {
            if (IsNew)
            {
                ConnectorConfiguration.Name = "";
                ConnectorConfiguration.HostName = "";
                // This matches the Port default on the persisted Db2 entity.
                ConnectorConfiguration.Port = 50000;
                ConnectorConfiguration.Username = "";
                ConnectorConfiguration.Password = "";
                ConnectorConfiguration.DatabaseName = "";
            }
        }

        protected void HandleValidSubmit()
        {
        }

        protected void HandleInValidSubmit()
        {
        }

        /// <summary>
        /// The top-level sequence numbers 0 to 12 rise in the order they are emitted, alternating
        /// field regions with the blank-line markup between rows. Blazor diffs by these numbers, so
        /// they must stay constant and ascending when rows are added or reordered.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A region restarts sequence numbering, so every row can reuse 0 to 4 for the row
            // markup and 10 onward for its input without clashing with other rows.
            builder.OpenRegion(0);
            OpenRow(builder, "Name");
            builder.OpenComponent<RadzenTextBox>(10);
            builder.AddComponentParameter(11, "Name", "ConfigName");
            builder.AddComponentParameter(12, "TValue", "string");
            builder.AddComponentParameter(13, "Placeholder", "Name of configuration");
            // The name can be typed only while creating a configuration. Existing ones show it
            // read-only.
            builder.AddComponentParameter(14, "Disabled", !IsNew);
            builder.AddComponentParameter(15, "Class", "w-100");
            builder.AddComponentParameter(16, "Value", ConnectorConfiguration.Name);
            // This component is the callback's receiver, so it re-renders with the new value after
            // the setter runs.
            builder.AddComponentParameter(17, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => ConnectorConfiguration.Name = value));
            builder.AddComponentParameter(18, "ValueExpression",
                (Expression<Func<string>>)(() => ConnectorConfiguration.Name));
            builder.CloseComponent();
            builder.AddMarkupContent(19, "\r\n        ");
            // The validator finds its input through the Name value ConfigName set above, so the
            // two strings must match. Popup false with display:block shows the message as a block
            // under the field instead of as a popup.
            builder.OpenComponent<RadzenRequiredValidator>(20);
            builder.AddComponentParameter(21, "Component", "ConfigName");
            builder.AddComponentParameter(22, "Text", "Configuration name is required");
            builder.AddComponentParameter(23, "Popup", false);
            builder.AddComponentParameter(24, "Style", "display:block");
            builder.CloseComponent();
            CloseRow(builder);
            builder.CloseRegion();

            builder.AddMarkupContent(1, "\r\n\r\n");
            AddTextRow(builder, 2, "Hostname", "Hostname", ConnectorConfiguration.HostName,
                value => ConnectorConfiguration.HostName = value, () => ConnectorConfiguration.HostName);

            builder.AddMarkupContent(3, "\r\n\r\n");
            builder.OpenRegion(4);
            OpenRow(builder, "Port");
            builder.OpenComponent<RadzenNumeric<int>>(10);
            builder.AddComponentParameter(11, "Type", true);
            builder.AddComponentParameter(12, "Name", "Port");
            builder.AddComponentParameter(13, "Placeholder", "");
            builder.AddComponentParameter(14, "Class", "w-100");
            builder.AddComponentParameter(15, "Value", ConnectorConfiguration.Port);
            builder.AddComponentParameter(16, "ValueChanged",
                EventCallback.Factory.Create<int>(this, value => ConnectorConfiguration.Port = value));
            builder.AddComponentParameter(17, "ValueExpression",
                (Expression<Func<int>>)(() => ConnectorConfiguration.Port));
            builder.CloseComponent();
            CloseRow(builder);
            builder.CloseRegion();

            builder.AddMarkupContent(5, "\r\n\r\n");
            AddTextRow(builder, 6, "Database Name", "DatabaseName", ConnectorConfiguration.DatabaseName,
                value => ConnectorConfiguration.DatabaseName = value, () => ConnectorConfiguration.DatabaseName);

            builder.AddMarkupContent(7, "\r\n\r\n");
            AddTextRow(builder, 8, "Username", "Username", ConnectorConfiguration.Username,
                value => ConnectorConfiguration.Username = value, () => ConnectorConfiguration.Username);

            builder.AddMarkupContent(9, "\r\n\r\n");
            // Password uses RadzenPassword instead of AddTextRow, so the typed value is masked. It
            // binds the same way as the text rows.
            builder.OpenRegion(10);
            OpenRow(builder, "Password");
            builder.OpenComponent<RadzenPassword>(10);
            builder.AddComponentParameter(11, "Name", "Password");
            builder.AddComponentParameter(12, "TValue", "string");
            builder.AddComponentParameter(13, "Class", "w-100");
            builder.AddComponentParameter(14, "Value", ConnectorConfiguration.Password);
            builder.AddComponentParameter(15, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => ConnectorConfiguration.Password = value));
            builder.AddComponentParameter(16, "ValueExpression",
                (Expression<Func<string>>)(() => ConnectorConfiguration.Password));
            builder.CloseComponent();
            CloseRow(builder);
            builder.CloseRegion();

            builder.AddMarkupContent(11, "\r\n\r\n");
            AddTextRow(builder, 12, "Tags (separate tags with comma)", "Tags", ConnectorConfiguration.Tags,
                value => ConnectorConfiguration.Tags = value, () => ConnectorConfiguration.Tags);
        }

        /// <summary>
        /// Builds one labelled text-box row inside its own region at the given top-level sequence.
        /// The value, the setter and the expression must all refer to the same property, or the
        /// shown value, the stored value and the validated field would diverge.
        /// </summary>
        private void AddTextRow(RenderTreeBuilder builder, int sequence, string title, string name, string value,
            Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            OpenRow(builder, title);
            builder.OpenComponent<RadzenTextBox>(10);
            builder.AddComponentParameter(11, "Type", true);
            builder.AddComponentParameter(12, "Name", name);
            builder.AddComponentParameter(13, "TValue", "string");
            builder.AddComponentParameter(14, "Placeholder", "");
            builder.AddComponentParameter(15, "Class", "w-100");
            builder.AddComponentParameter(16, "Value", value);
            builder.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(18, "ValueExpression", valueExpression);
            builder.CloseComponent();
            CloseRow(builder);
            builder.CloseRegion();
        }

        /// <summary>
        /// Leaves two nested div elements open and writes the title into a heading as raw markup.
        /// Each call must be followed by CloseRow after the row content is added, or the element
        /// tree is left unbalanced.
        /// </summary>
        private static void OpenRow(RenderTreeBuilder builder, string title)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row px-2");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col p-3");
            builder.AddMarkupContent(4, "<h4 class=\"mb-4\">" + title + "</h4>\r\n        ");
        }

        private static void CloseRow(RenderTreeBuilder builder)
        {
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
