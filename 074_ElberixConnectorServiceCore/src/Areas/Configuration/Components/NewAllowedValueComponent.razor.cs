/*
 * Checks a new allowed value entered in a Radzen dialog before accepting it. OK runs the checks in
 * a fixed order (key present, display name present, key unique, display name unique, key matches
 * the name pattern) and shows only the first failure in a confirm dialog. A valid entry closes the
 * dialog with true. A failure leaves it open for correction, and answering the failure with Sorry
 * also flashes a short reply that closes itself.
 */
namespace Elberix.Connector.Service.Core.Areas.Configuration.Components
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Web;
    using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
    using Radzen;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    public partial class NewAllowedValueComponent : ComponentBase
    {
        /// <summary>
        /// Replies picked at random when the user answers a failure with the Sorry button.
        /// </summary>
        private readonly string[] noWorries = new[] { "No worries", "It's okay", "Don't be, you'll do better next time", "It's ok, you learn from your mistakes", "Don't worry, be happy" };

        [Inject] private DialogService DialogService { get; set; }

        [Parameter]
        public AllowedValue NewAllowedValue { get; set; }

        [Parameter]
        public IList<AllowedValue> ExistingValues { get; set; }

        private async Task OK(MouseEventArgs a)
        {
            // Starts true so a run with no failure never reaches the false branch; after a failure
            // only a Sorry answer gives false, and OK or a null answer leaves the dialog open.
            bool? result = true;

            bool breakout = false;

            if (string.IsNullOrWhiteSpace(NewAllowedValue.Key))
            {
                result = await DialogService.Confirm("Key must be specified", "Invalid input", new ConfirmOptions() { OkButtonText = "OK", CancelButtonText = "Sorry" });
                breakout = true;
            }

            if (!breakout && string.IsNullOrWhiteSpace(NewAllowedValue.DisplayName))
            {
                result = await DialogService.Confirm("Display name must be specified", "Invalid input", new ConfirmOptions() { OkButtonText = "OK", CancelButtonText = "Sorry" });
                breakout = true;
            }

            // Ordinal, case-sensitive equality, so "Key" and "key" count as different keys.
            if (!breakout && ExistingValues.Any(m => m.Key == NewAllowedValue.Key))
            {
                result = await DialogService.Confirm("Key must be unique", "Invalid input", new ConfirmOptions() { OkButtonText = "OK", CancelButtonText = "Sorry" });
                breakout = true;
            }

            if (!breakout && ExistingValues.Any(m => m.DisplayName == NewAllowedValue.DisplayName))
            {
                result = await DialogService.Confirm("Display name better be unique", "Invalid input", new ConfirmOptions() { OkButtonText = "OK", CancelButtonText = "Sorry" });
                breakout = true;
            }

            // IsValidName is evaluated on every run, but its result only matters when every
            // earlier check passed.
            if (!IsValidName(NewAllowedValue.Key) && !breakout)
            {
                result = await DialogService.Confirm("Invalid key", "Invalid input", new ConfirmOptions() { OkButtonText = "OK", CancelButtonText = "Sorry" });
                breakout = true;
            }

            if(result == false)
            {
                // Started before the reply dialog opens; after 1.5 seconds Close(null) shuts the
                // dialog then on top, which by then is that reply.
                _ = InvokeAsync(async () =>
                {
                    await Task.Delay(1500);
                    DialogService.Close(null);
                });

                // Not awaited, because OpenAsync finishes only when its dialog closes.
                _ = BusyDialog(noWorries[new Random().Next(0, noWorries.Length)]);
            }
            else if(!breakout)
            {
                DialogService.Close(true);
            }
        }

        public static bool IsValidName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && VariableNamePattern.IsMatch(name);
        }

        private async Task BusyDialog(string message)
        {
            await DialogService.OpenAsync(title: "", childContent: (ds) => (builder) =>
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "row");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "col-md-12");
                builder.AddContent(4, message);
                builder.CloseElement(); // div
                builder.CloseElement(); // div
            },
            options: new DialogOptions()
            {
                ShowTitle = false,
                Style = "min-height:auto;min-width:auto;width:auto",
            });
        }

        /// <summary>
        /// Allows an optional leading $, then a $, letter or underscore, then letters, digits or
        /// underscores: "$$a" and "_x1" match, "9a" and "a-b" do not.
        /// </summary>
        private static readonly Regex VariableNamePattern = new Regex(@"^\$?[\$a-zA-Z_][_a-zA-Z0-9]*$");
    }
}
