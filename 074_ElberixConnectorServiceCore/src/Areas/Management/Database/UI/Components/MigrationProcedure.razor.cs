namespace Elberix.Connector.Service.Core.Areas.Management.Database.UI.Components;

#region using

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Management.Database.Events;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Service.Core.Shared;
using Elberix.EventAggregator;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Lists;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Popups;
using SelectedItems = Syncfusion.Blazor.Lists.SelectedItems<OptionalTableModel>;
#endregion

/// <summary>
/// MigrationProcedure component.
/// </summary>
public sealed partial class MigrationProcedure : ComponentBase, IDisposable
{
    #region properties
    /// <summary>
    /// Loading indicator texts.
    /// </summary>
    private List<string> loadingIndicatorTexts = new() { "Processing..." };

    /// <summary>
    /// Tables to exclude when specifying which tables to migrate.
    /// They will still be created - but no data will be copied.
    /// </summary>
    private List<string> tablesToExclude = new();

    /// <summary>
    /// Database type.
    /// </summary>
    private DatabaseType targetDbType;

    /// <summary>
    /// Connection string.
    /// </summary>
    private string connectionString;

    /// <summary>
    /// Check if exists before insert.
    /// </summary>
    private bool checkIfExistsBeforeInsert;

    /// <summary>
    /// Verify database after migration.
    /// </summary>
    private bool verifyDatabaseAfterMigration = true;

    /// <summary>
    /// Update appsettings after migration.
    /// </summary>
    private bool updateAppSettingsAfterMigration = true;

    /// <summary>
    /// List of optional tables.
    /// </summary>
    private List<OptionalTableModel> optionalTables = new();

    /// <summary>
    /// Supports locking object.
    /// </summary>
    private readonly SemaphoreSlim loadingIndicatorSemaphore = new(1, 1);

    /// <summary>
    /// Toast notification object.
    /// </summary>
    private SfToast toastObj = default!;

    /// <summary>
    /// OptionalTables list object.
    /// </summary>
    private SfListView<OptionalTableModel> OptionalTablesListView { get; set; } = default!;

    /// <summary>
    /// Logger.
    /// </summary>
    [Inject]
    public ILogger<MigrationProcedure> Logger
    {
        get; set;
    } = default!;

    /// <summary>
    /// Log category service.
    /// </summary>
    [Inject]
    public ILogCategoryService LogCategoryService
    {
        get; set;
    } = default!;

    /// <summary>
    /// DatabaseManagementService instance for accessing the IDatabaseManagementService.
    /// </summary>
    [Inject]
    public IDatabaseManagementService DatabaseManagementService { get; set; } = default!;

    /// <summary>
    /// AppSettingsUtilityService instance for accessing the IAppSettingsUtilityService.
    /// </summary>
    [Inject]
    public IAppSettingsUtilityService AppSettingsUtilityService { get; set; } = default!;

    /// <summary>
    /// ClipboardService instance for accessing the IClipboardService.
    /// </summary>
    [Inject]
    public IClipboardService ClipboardService { get; set; } = default!;

    /// <summary>
    /// Dialog Service.
    /// </summary>
    [Inject]
    public SfDialogService DialogService { get; set; } = default!;

    /// <summary>
    /// Event aggregator.
    /// </summary>
    [Inject]
    private IEventAggregator EventAggregator { get; set; } = default!;

    /// <summary>
    /// Manages migration, getting workers and checking the worker status.
    /// </summary>
    [Inject]
    private IManagementService ManagementService { get; set; } = default!;

    /// <summary>
    /// Migration done message html.
    /// </summary>
    private MarkupString MigrationDoneMessageHtml { get; set; }

    /// <summary>
    /// Migration done notification visibility.
    /// </summary>
    private bool MigrationDoneNotificationVisible { get; set; } = false;

    /// <summary>
    /// Indicates when the database initialization is loading.
    /// </summary>
    private bool isLoading = false;

    /// <summary>
    /// Indicates when the database migration is loading.
    /// </summary>
    private bool isMigrating = false;
    #endregion

    /// <summary>
    /// OnParametersSetAsync method.
    /// </summary>
    /// <returns>A task.</returns>
    protected override async Task OnParametersSetAsync()
    {
        LogCategoryService.AddCategory<MigrationProcedure>("Migration");

        // OnParametersSetAsync can run more than once, so the handler is removed before it is
        // added again. Without this, each call would add another handler, and every status update
        // would be applied several times.
        EventAggregator.GetEvent<MigrationStatusUpdateEvent>().Unsubscribe(MigrationStatusChanged);
        // With ThreadOption.Async the handler can run off the renderer's thread. That is why
        // MigrationStatusChanged re-renders through InvokeAsync.
        EventAggregator.GetEvent<MigrationStatusUpdateEvent>().Subscribe(MigrationStatusChanged, ThreadOption.Async);

        // The running index makes each Id unique even if the configuration lists the same table
        // name twice. For example, "Log" and "Log" become "Log-0" and "Log-1".
        int index = 0;

        // Every optional table starts checked, so all optional data is copied unless the operator
        // unchecks it. The list is rebuilt on each parameter set, so earlier unchecking is lost.
        optionalTables = DatabaseManagementService.GetConfiguration().OptionalTablesWhenMigrating()
            .Select(tableName => new OptionalTableModel
            {
                Id = $"{tableName}-{index++}",
                TableName = tableName,
                Checked = true
            }).ToList();
    }

    /// <summary>
    /// Called when the migration payload changes. This method updates the message of the table name associated with the payload based on the table position.
    /// </summary>
    /// <param name="payload">
    /// The migration payload containing information about the migration status change.
    /// </param>
    private async void MigrationStatusChanged(MigrationStatusUpdatePayload payload)
    {
        // This method is called both directly from HandleMigration and from the event aggregator
        // on another thread. The semaphore keeps the list from being resized and written at the
        // same time.
        await loadingIndicatorSemaphore.WaitAsync();
        try
        {
            // Row is treated as 1-based. Missing earlier rows are padded with empty strings, which
            // the markup skips. For example, Row 3 on an empty list adds three entries and then
            // sets index 2.
            while (loadingIndicatorTexts.Count < payload.Row)
            {
                loadingIndicatorTexts.Add(string.Empty);
            }
            loadingIndicatorTexts[payload.Row - 1] = payload.Message;
        }
        finally
        {
            loadingIndicatorSemaphore.Release();
        }
        // A re-render must go through InvokeAsync because this method may run on a background
        // thread.
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Handles the creation of the database.
    /// </summary>
    /// <returns>A task.</returns>
    private async Task HandleCreateDatabase()
    {
        MigrationOptions migrationOptions = new()
        {
            TargetDatabaseType = targetDbType,
            ConnectionString = connectionString
        };

        IDatabaseMigrationService migrationService = DatabaseManagementService.GetMigrationService(migrationOptions);
        // Each handler resets the service it gets before using it, the same as in HandleMigration.
        migrationService.Reset();
        try
        {
            await migrationService.InitializeDatabaseAsync();
        }
        catch (Exception)
        {
            // The exception detail is not shown or logged here. Only the toast reports the
            // failure.
            await ShowToast("Failure", "Database creation failed.");
            return;
        }
        await ShowToast("Success", "Database created successfully.");
        return;
    }

    /// <summary>
    /// Handles the testing of the connection.
    /// </summary>
    /// <returns>A task.</returns>
    private async Task HandleTestConnection()
    {
        MigrationOptions migrationOptions = new()
        {
            TargetDatabaseType = targetDbType,
            ConnectionString = connectionString
        };

        IDatabaseMigrationService migrationService = DatabaseManagementService.GetMigrationService(migrationOptions);
        migrationService.Reset();

        bool result = await migrationService.TestConnectionAsync();
        if (!result)
        {
            await ShowToast("Failure", "Connection to the new database server failed.");
            return;
        }
        await ShowToast("Success", "Connection to the new database server was successful.");
    }

    /// <summary>
    /// Handles the migration of the database.
    /// </summary>
    /// <returns>A task.</returns>
    private async Task HandleMigration()
    {
        isMigrating = true;

        List<string> excludedOptionalTableNames = new();

        // The list view's checked state is read here, not the Checked flags on the models.
        SelectedItems checkedTables = await OptionalTablesListView.GetCheckedItemsAsync();

        // When no checked data comes back, the exclusion list stays empty and all optional tables
        // are copied.
        if (checkedTables.Data != null)
        {
            // Unchecked tables are excluded from the data copy only. Their tables are still
            // created by InitializeDatabaseAsync.
            excludedOptionalTableNames = optionalTables
                .Where((table) => !checkedTables.Data.Contains(table))
                .Select((table) => table.TableName)
                .ToList();

            StateHasChanged();
        }

        MigrationOptions migrationOptions = new()
        {
            TargetDatabaseType = targetDbType,
            ConnectionString = connectionString,
            CheckIfExistsBeforeInsert = checkIfExistsBeforeInsert,
            TablesToExclude = excludedOptionalTableNames
        };

        IDatabaseMigrationService migrationService = DatabaseManagementService.GetMigrationService(migrationOptions);
        migrationService.Reset();

        // Every step writes to Row 1, so each status message replaces the previous one in the
        // overlay.
        MigrationStatusChanged(new MigrationStatusUpdatePayload { Message = $"Verifying connection to the new database server...", Row = 1 });
        bool result = await migrationService.TestConnectionAsync();
        if (!result)
        {
            await ShowToast("Failure", "Connection to the new database server failed.");
            isMigrating = false;
            return;
        }

        MigrationStatusChanged(new MigrationStatusUpdatePayload { Message = "Backing up the current database...", Row = 1 });
        // The backup runs while the workers are still running and before the target tables are
        // created. A failed or cancelled backup therefore stops with nothing changed.
        bool backedUpResult = await BackedUpAndReadyToMigrate();
        if (!backedUpResult)
        {
            await ShowToast("Failure", "Backup failed.");
            isMigrating = false;
            return; // Stop the migration process if the backup fails
        }

        MigrationStatusChanged(new MigrationStatusUpdatePayload { Message = $"Creating the new database tables...", Row = 1 });
        try
        {
            // Table creation happens before the workers are stopped, so a failure here leaves the
            // connector running normally.
            await migrationService.InitializeDatabaseAsync();
        }
        catch (Exception e)
        {
            await ShowToast("Failure", "Database initialization failed.");
            Console.WriteLine($"Database initialization failed. {e.Message}");
            isMigrating = false;
            return;
        }

        MigrationStatusChanged(new MigrationStatusUpdatePayload { Message = $"Stopping worker services...", Row = 1 });
        // One correlation id ties together all stop, copy and verify log entries for this run.
        Guid correlationId = Guid.NewGuid();
        // Workers are stopped so the source data does not change while it is being copied. A
        // worker that throws while stopping is logged, and the others are still stopped.
        ManagementService.AllServices.ForEach(service =>
        {
            try
            {
                Logger.LogInformation(correlationId, $"Stopping " + service.Name);
                service.Stop(WorkerManagerStatus.Migration);
                Logger.LogInformation(correlationId, service.Name + " stopped");
            }
            catch (Exception ex)
            {
                Logger.LogInformation(correlationId, $"Error stopping {service.Name}: {ex}");
            }
        });
        // This polls once a second until no worker reports Running. It has no upper time limit.
        while (ManagementService.AllServices.Any(service => service.Status == WorkerManagerStatus.Running))
        {
            await Task.Delay(1000);
        }

        MigrationStatusChanged(new MigrationStatusUpdatePayload { Message = $"Copying data from the old database to the new database...", Row = 1 });

        try
        {
            await migrationService.MigrateDatabaseAsync();
        }
        catch (Exception e)
        {
            await ShowToast("Failure", "Data copy failed.");
            // Copy and verify failures go through the logger with the correlation id. The
            // initialization failure above goes only to the console.
            Logger.LogInformation(correlationId, $"Error copying data: {e}");
            isMigrating = false;
            return;
        }

        if (verifyDatabaseAfterMigration)
        {
            // Clear the loading indicator texts to make room for the new text
            loadingIndicatorTexts.Clear();

            MigrationStatusChanged(new MigrationStatusUpdatePayload { Message = "Verifying that the data has been copied correctly...", Row = 1 });

            try
            {
                bool vResult = await migrationService.VerifyDatabaseAsync();
                if (!vResult)
                {
                    await ShowToast("Failure", "Data verification failed.");
                    Logger.LogInformation(correlationId, $"Error verifying data");
                    isMigrating = false;
                    return; // Stop the migration process if the verification fails
                }
            }
            catch (Exception e)
            {
                await ShowToast("Failure", "Data verification failed.");
                Logger.LogInformation(correlationId, $"Error verifying data: {e}");
                isMigrating = false;
                return;
            }
        }

        if (updateAppSettingsAfterMigration)
        {
            // Create a backup of the appsettings file
            await AppSettingsUtilityService.BackupAppSettingsAsync("before-migration");

            // Clear the loading indicator texts to make room for the new text
            loadingIndicatorTexts.Clear();

            // Update the appsettings with the new connection string and database type
            MigrationStatusChanged(new MigrationStatusUpdatePayload { Message = "Updating the appsettings file...", Row = 1 });
            // The enum name is written in lower case, and the same text is shown in the done
            // message. For example, a value named Foo is stored as "foo".
            await AppSettingsUtilityService.WriteAppSettingAsync("configuration", "DbKind", migrationOptions.TargetDatabaseType.ToString().ToLower());
            // The double underscore follows the environment-variable form of a nested key. That is
            // why the done message can tell operators to set the same name in the environment.
            await AppSettingsUtilityService.WriteAppSettingAsync("configuration", "ConnectionStrings__LocalDb", migrationOptions.ConnectionString);

            // Attempt to put the connection string into the clipboard
            try
            {
                // A clipboard failure is ignored so that it cannot fail a migration that has
                // already completed. The done message still refers to the clipboard.
                await ClipboardService.WriteText(migrationOptions.ConnectionString);
            }
            catch
            {
            }

            // The connection string is not put into this HTML; only the database type is shown.
            MigrationDoneMessageHtml = (MarkupString)($@"
The connector appsettings file has been updated with the new database settings.
<br />
<b>NOTE:</b> If this connector is running in an environment such as Azure, where the settings are being overridden by 
environment variables - the following settings need to be changed manually:
<br /><br />
1: <b>DbKind:</b> {migrationOptions.TargetDatabaseType.ToString().ToLower()}
<br />
2: <b>ConnectionStrings__LocalDb:</b> Use the connection string which has been put into the clipboard.
<br /><br />
After completing the above steps, <b>restart the connector service to complete the migration.</b>
");
        }
        else
        {
            MigrationDoneMessageHtml = (MarkupString)($@"
You will now need to manually update the appsettings with the new database settings (either through appsettings.xml or environment variables).
<br />
<b>NOTE:</b> If this connector is running in an environment such as Azure, where the settings are being overridden by 
environment variables - the following settings need to be changed manually:
<br /><br />
1: <b>DbKind:</b> {migrationOptions.TargetDatabaseType.ToString().ToLower()}
<br />
2: <b>ConnectionStrings__LocalDb:</b> Use the connection string which was used in the Connection string field.
<br /><br />
After completing the above steps, <b>restart the connector service to complete the migration.</b>
");
        }

        // The done dialog opens only after every step above has succeeded.
        MigrationDoneNotificationVisible = true;

        // Clear the loading indicator texts to make room for the new text
        loadingIndicatorTexts.Clear();

        MigrationStatusChanged(new MigrationStatusUpdatePayload { Message = $"DONE - PLEASE RESTART THE CONNECTOR SERVICE", Row = 1 });
        // isMigrating stays true, so the overlay keeps showing the restart notice.
        isMigrating = true;

        await ShowToast("Success", "Migration operation completed successfully.");
    }

    /// <summary>
    /// Ensures a recent backup of the database exists before allowing migration. If no recent backup is found, prompts the user and performs a backup.
    /// Returns true if the system is ready for migration, otherwise false.
    /// </summary>
    /// <param name="promptWhenLastBackupIsOlderThanMinutes">
    /// The maximum number of minutes to allow since the last backup before prompting the user to perform a new backup.
    /// </param>
    /// <returns>
    /// True if the system is backed up and ready for migration, otherwise false.
    /// </returns>
    private async Task<bool> BackedUpAndReadyToMigrate(int promptWhenLastBackupIsOlderThanMinutes = 60)
    {
        IDatabaseBackupService backupService = DatabaseManagementService.GetBackupService();

        DateTime? lastBackupTimeUtc = backupService.GetLastBackupTimeUtc();

        // A backup taken within the last 60 minutes counts as recent, and the operator is not
        // asked. For example, a backup 45 minutes old passes, while one 61 minutes old, or none at
        // all, leads to the prompt.
        if (lastBackupTimeUtc != null && DateTime.UtcNow.Subtract(lastBackupTimeUtc.Value).TotalMinutes <= promptWhenLastBackupIsOlderThanMinutes)
        {
            return true;
        }

        // Prompt the user for confirmation
        if (await ConfirmBackupBeforeMigration())
        {
            // Perform a backup
            try
            {
                // isLoading shows the overlay during the backup, then is cleared on both success
                // and failure.
                isLoading = true;
                await InvokeAsync(StateHasChanged);
                await backupService.BackupDatabaseAsync("before-migration");
                isLoading = false;
            }
            catch (Exception ex)
            {
                isLoading = false;
                string message = ex.Message;
                string innerMessage = ex.InnerException?.Message;
                // The inner exception message is added because the outer message alone may not say
                // why the backup failed. When there is no inner exception, a trailing space is
                // left.
                await ShowToast("Failure", "Backup failed. " + message + " " + innerMessage);
                return false; // Stop the migration process if the backup fails
            }

            await ShowToast("Success", "Backup created successfully.");
        }
        else
        {
            // Declining the backup still lets the migration continue. Only a failed backup returns
            // false.
            return true;
        }

        return true;
    }

    /// <summary>
    /// Displays a toast message with the specified title and message content.
    /// </summary>
    /// <param name="title">The title of the toast message.</param>
    /// <param name="message">The message content of the toast message.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    private async Task ShowToast(string title, string message)
    {
        // Timeout is in milliseconds, so each toast stays for 5 seconds.
        await toastObj.ShowAsync(new ToastModel
        {
            Title = title,
            Content = message,
            Position = new ToastPosition()
            {
                X = "Right",
                Y = "Top"
            },
            Timeout = 5000,
        });
    }

    /// <summary>
    /// Disposes of any resources used by the object.
    /// </summary>
    public void Dispose()
    {
        // Unsubscribing first stops a late status event from reaching the semaphore after it has
        // been disposed.
        EventAggregator.GetEvent<MigrationStatusUpdateEvent>().Unsubscribe(MigrationStatusChanged);
        loadingIndicatorSemaphore.Dispose();
    }
}
