/*
 * A Blazor component, built by hand as a render tree, shows a "Vacuum Database" card only when the
 * database's vacuum service reports support, and runs the vacuum on request. A click goes to
 * HandleVacuum, which first calls BackedUpAndReadyToVacuum to check how old the last backup is. If
 * the backup is too old, that method offers to make one through a confirmation dialog. During a
 * backup or vacuum, isLoading adds a circular progress bar. Results are reported through the
 * captured toast, and Dispose releases the captured components and the cancellation source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.ProgressBar;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.UI.Components;

public class DatabaseSpecificOperations : ComponentBase, IDisposable
{
    /// <summary>
    /// This raw CSS is emitted as markup at the start of every render. It styles the toast title,
    /// content, icon and background, and the container and card classes used below.
    /// </summary>
    private const string PageStyles =
        "<style>\r\n" +
        "    /* To change color, font family and font size */\r\n" +
        "    .e-toast-container .e-toast .e-toast-message .e-toast-title {\r\n" +
        "        color: white;\r\n" +
        "        font-size: 18px;\r\n" +
        "        font-weight: bold;\r\n" +
        "    }\r\n" +
        "    /* To change color, font family and font size */\r\n" +
        "    .e-toast-container .e-toast .e-toast-message .e-toast-content {\r\n" +
        "        color: white;\r\n" +
        "        font-size: 16px;\r\n" +
        "        font-weight: normal;\r\n" +
        "    }\r\n" +
        "    /* To change icon color */\r\n" +
        "    .e-toast-container .e-toast .e-toast-icon {\r\n" +
        "        color: yellow;\r\n" +
        "    }\r\n" +
        "    /* To change background color */\r\n" +
        "    .e-toast-container .e-toast {\r\n" +
        "        background-color: darkolivegreen;\r\n" +
        "    }\r\n" +
        "\r\n" +
        "    .card-content-container {\r\n" +
        "        max-width: 800px;\r\n" +
        "        margin: auto;\r\n" +
        "        padding: 20px;\r\n" +
        "    }\r\n" +
        "\r\n" +
        "    .migration-card {\r\n" +
        "        border: 1px solid #ccc;\r\n" +
        "        border-radius: 5px;\r\n" +
        "        box-shadow: 0px 2px 5px rgba(0, 0, 0, 0.1);\r\n" +
        "        margin-bottom: 20px;\r\n" +
        "    }\r\n" +
        "</style>\r\n" +
        "\r\n";

    [Inject] private SfDialogService DialogService { get; set; } = default!;
    [Inject] private IDatabaseManagementService DatabaseManagementService { get; set; } = default!;
    /// <summary>
    /// The reference capture at sequence 19 fills this after the first render. ShowToast
    /// dereferences it with !, so a toast can only be shown once the component has rendered.
    /// </summary>
    SfToast? toastObj;
    SfProgressBar? progressBar;
    /// <summary>
    /// While this is true, each render adds the indeterminate progress bar. It is set around the
    /// backup and vacuum awaits.
    /// </summary>
    bool isLoading = false;
    /// <summary>
    /// Only its token is handed to the vacuum call. Nothing here cancels it; Dispose disposes it.
    /// </summary>
    CancellationTokenSource cts = new CancellationTokenSource();

    /// <summary>
    /// Each sequence number is a fixed constant for its source position, which Blazor's diffing
    /// relies on. Changing or reusing them across the conditional branches would break how updates
    /// are matched.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, PageStyles);
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "card-content-container");
        // When vacuuming is unsupported, the container div is still rendered, but it is empty.
        if (DatabaseManagementService.GetVacuumService().SupportsVacuuming)
        {
            builder.OpenComponent<SfCard>(3);
            builder.AddAttribute(4, "CssClass", "migration-card");
            // The nested RenderFragment lambdas only run when SfCard, and then CardContent, render
            // their child content.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<CardHeader>(6);
                cardBuilder.AddAttribute(7, "Title", "Vacuum Database");
                cardBuilder.CloseComponent();
                cardBuilder.AddMarkupContent(8, "\r\n            ");
                cardBuilder.OpenComponent<CardContent>(9);
                cardBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<SfButton>(11);
                    // The callback's receiver is this component, so Blazor re-renders it after
                    // HandleVacuum's task completes. That render is what hides the progress bar
                    // once isLoading is reset.
                    contentBuilder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleVacuum));
                    contentBuilder.AddAttribute(13, "IsPrimary", true);
                    contentBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(15, "Start Vacuum Operation");
                    }));
                    contentBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.AddMarkupContent(16, "\r\n\r\n");
        builder.OpenComponent<SfToast>(17);
        builder.AddAttribute(18, "Title", "Notification");
        builder.AddComponentReferenceCapture(19, value => toastObj = (SfToast)value);
        builder.CloseComponent();
        // The bar exists only while isLoading is true. The next render after the flag clears
        // removes it.
        if (isLoading)
        {
            builder.OpenComponent<SfProgressBar>(20);
            builder.AddAttribute(21, "Type", ProgressType.Circular);
            builder.AddAttribute(22, "IsIndeterminate", true);
            builder.AddComponentReferenceCapture(23, value => progressBar = (SfProgressBar)value);
            builder.CloseComponent();
        }
    }

    private async Task HandleVacuum()
    {

        // A false result means the backup attempt failed, and the vacuum is abandoned.
        var result = await BackedUpAndReadyToVacuum(60);

        if (!result)
        {
            return;
        }

        var vacuumService = DatabaseManagementService.GetVacuumService();
        // Support is checked again here, because the button was shown according to an earlier
        // render.
        if (vacuumService.SupportsVacuuming)
        {


            try
            {
                isLoading = true;
                // This forces a render before the long await, so the progress bar is visible while
                // the vacuum runs.
                await InvokeAsync(StateHasChanged);
                await vacuumService.VacuumDatabaseAsync(cts.Token);
                isLoading = false;
            }
            catch (Exception ex)
            {
                isLoading = false;
                var message = ex.Message;
                // When there is no inner exception, this is null, and the string concatenation
                // below adds nothing for it.
                var innerMessage = ex.InnerException?.Message;
                await ShowToast("Failure", "Vacuum failed. " + message + " " + innerMessage);
                return;
            }

            await ShowToast("Success", "Vacuum operation completed successfully.");
        }
        else
        {
            await ShowToast("Failure", "Vacuuming is not supported for this database.");
        }


    }
    private async Task<bool> BackedUpAndReadyToVacuum(int maxBackupAgeInMinutes = 60)
    {
        var backupService = DatabaseManagementService.GetBackupService();
        var lastBackupTimeUtc = backupService.GetLastBackupTimeUtc();

        // For example, a backup 45 minutes old gives 45 <= 60, so the method returns true without
        // asking. A null time, or a backup older than 60 minutes, falls through to the dialog.
        if (lastBackupTimeUtc.HasValue && DateTime.UtcNow.Subtract(lastBackupTimeUtc.Value).TotalMinutes <= maxBackupAgeInMinutes)
        {
            return true;
        }

        // Confirming leads to the backup branch. Any other answer goes to the else branch, which
        // still allows the vacuum.
        var confirmed = await DialogService.ConfirmAsync(
                    $"It's been more than {60} minutes since the last backup. " +
                    "Would you like to create a backup before proceeding with vacuuming?",
                    "Create Backup?",
                    new DialogOptions
                    {
                        ShowCloseIcon = true,
                        CloseOnEscape = false,
                        PrimaryButtonOptions = new DialogButtonOptions
                        {
                            Content = "Yes",
                        },
                        CancelButtonOptions = new DialogButtonOptions
                        {
                            Content = "No",
                        }
                    }
                );

        if (confirmed)
        {
            try
            {
                // The flag is raised and a render forced so the progress bar covers the backup
                // call.
                isLoading = true;
                await InvokeAsync(StateHasChanged);
                // "before-vacuum" is passed as the label for this backup.
                await backupService.BackupDatabaseAsync("before-vacuum");
                isLoading = false;
            }
            catch (Exception ex)
            {
                isLoading = false;
                var message = ex.Message;
                var innerMessage = ex.InnerException?.Message;
                await ShowToast("Failure", "Backup failed. " + message + " " + innerMessage);
                // Only a failed backup returns false, and that is the only path that stops
                // HandleVacuum from vacuuming.
                return false;
            }

            await ShowToast("Success", "Backup created successfully.");
        }
        else
        {
            // Declining the backup still lets the vacuum go ahead, without a fresh backup.
            return true;
        }
        return true;
    }

    private async Task ShowToast(string title, string message)
    {
        // Each toast appears at the top centre and closes after 5000 ms.
        await toastObj!.ShowAsync(new ToastModel()
        {
            Title = title,
            Content = message,
            Position = new ToastPosition()
            {
                X = "Center",
                Y = "Top"
            },
            Timeout = 5000
        });
    }

    public void Dispose()
    {
        // Exceptions from disposing the captured Syncfusion components are swallowed, so the token
        // source below is still disposed.
        try
        {
            toastObj?.Dispose();
            progressBar?.Dispose();
        }
        catch { }
        cts?.Dispose();
    }
}
