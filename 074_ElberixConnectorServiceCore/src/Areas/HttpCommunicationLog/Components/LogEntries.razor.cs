/*
 * Blazor component that lists HTTP communication log entries for one connector configuration and
 * shows a chosen entry's request and response as formatted JSON in Monaco editors, with a diff
 * editor for comparing entries. Configurations are loaded once at initialization. A single
 * configuration is selected automatically on first render; otherwise the user picks one in
 * ConfigurationSelected. Log added and deleted events from the aggregator reload the list.
 * Selecting a row fills the editors, and a context menu copies the selected entry into either side
 * of the diff editor. Dispose unsubscribes from the events and cancels the token shared by every
 * repository call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BlazorMonaco;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.DBModel;
using Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.Events;
using Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.Repositories;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Security.RBAC;
using Radzen;
using Radzen.Blazor;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.Components;

public partial class LogEntries<TConfig> : ComponentBase, IDisposable where TConfig : CoreConnectorConfigurationBase
{
    /// <summary>
    /// Passed to every repository call in this component; Dispose cancels it so pending loads stop
    /// when the component goes away.
    /// </summary>
    private readonly CancellationTokenSource _cts = new();
    private IEnumerable<TConfig>? _configurations;
    private TConfig? _selectedConfig;
    /// <summary>
    /// Drives the editors, delete and the diff menu; null until a row is selected and reset after a
    /// delete.
    /// </summary>
    private LogEntryBase? _selectedLogEntry;
    /// <summary>
    /// Replaced as a whole on each reload rather than updated in place.
    /// </summary>
    private IQueryable<LogEntryBase>? _entries;

    [Inject]
    private IConfigurationRepository<TConfig> ConfigurationRepository { get; set; }

    [Inject]
    private ILogEntryRepository LogEntryRepository { get; set; }

    [Inject]
    private Elberix.EventAggregator.IEventAggregator LogEventAggregator { get; set; }

    [Inject]
    private IPartnerRepository PartnerRepository { get; set; }

    [Inject]
    private DialogService DialogService { get; set; }

    [Inject]
    private ContextMenuService ContextMenuService { get; set; }

    /// <summary>
    /// Holds the selected entry's formatted response, while RequestEditor holds the request.
    /// </summary>
    private MonacoEditor? Editor { get; set; }

    private MonacoEditor? RequestEditor { get; set; }
    
    /// <summary>
    /// Its two sides are bound to named models in DiffEditorOnDidInit and filled through the
    /// context menu.
    /// </summary>
    private MonacoDiffEditor? DiffEditor { get; set; }

    private bool diffMode = false;

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Configurations are requested on behalf of the internal partner.
        var requestContext = new RequestContext { Partner = Partner.Model.Partner.InternalPartner };
        _configurations = await ConfigurationRepository.GetConfigurationsAsync(requestContext, _cts.Token);
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // Added and deleted events both go to the same handler, which reloads the full list, so
        // either change is reflected; ThreadOption.UIThread asks for delivery on the UI thread.
        LogEventAggregator.GetEvent<LogAddedEvent>().Subscribe(LogEntryRepositoryOnOnLogEntryAdded, Elberix.EventAggregator.ThreadOption.UIThread);
        LogEventAggregator.GetEvent<LogDeletedEvent>().Subscribe(LogEntryRepositoryOnOnLogEntryAdded, Elberix.EventAggregator.ThreadOption.UIThread);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender)
        {
            // Auto-selects only when exactly one configuration exists; a null list gives a null
            // count, so this is skipped.
            if (_configurations?.Count() == 1)
            {
                _selectedConfig = _configurations!.First();
                _selectedConfigString = _selectedConfig.Name;
                var entryList = await LogEntryRepository.ListAsync(_selectedConfig.Id, _cts.Token);
                // Newest entries first, ordered by StartTime.
                _entries = entryList.OrderByDescending(entry => entry.StartTime);
            }

            // Re-renders whether or not a configuration was auto-selected, because the first
            // render ran before this list was loaded.
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Reloads the whole list for the selected configuration rather than applying the single entry;
    /// does nothing while no configuration is selected.
    /// </summary>
    private async void LogEntryRepositoryOnOnLogEntryAdded(LogEntryBase logEntry)
    {
        if (_selectedConfig is not null)
        {
            // Awaits the repository call because the aggregator handler returns void; it runs
            // on the UI thread as requested at subscription.
            _entries = (await LogEntryRepository.ListAsync(_selectedConfig.Id, _cts.Token)).OrderByDescending(entry => entry.StartTime);
            await InvokeAsync(StateHasChanged);
        }
    }

    private void LogEventAggregatorOnOnLogEntryDeleted(object? sender, EventArgs e)
    {
        if (_selectedConfig is not null)
        {
            _entries = LogEntryRepository.ListAsync(_selectedConfig.Id, _cts.Token).Result.OrderByDescending(entry => entry.StartTime);
            InvokeAsync(StateHasChanged);
        }
    }

    private async Task ConfigurationSelected(object value)
    {
        // Matches on Name using the value's string form; First throws if no configuration has that
        // name, and with duplicate names the earliest wins.
        _selectedConfig = _configurations!.First(c => c.Name == value.ToString());
        _selectedConfigString = _selectedConfig.Name;

        _entries = await LogEntryRepository.ListAsync(_selectedConfig.Id, _cts.Token);
        StateHasChanged();
    }

    /// <summary>
    /// Returns empty text for null or whitespace, indented JSON when parsing succeeds, and the
    /// input unchanged otherwise. For example, {"a":1,} parses because trailing commas are allowed
    /// and comes back indented; the relaxed encoder leaves characters such as &lt; and non-ASCII
    /// text unescaped.
    /// </summary>
    private static string FormatJson(string json)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return string.Empty;
            }

            using var jsonDocument = JsonDocument.Parse(json,
                new JsonDocumentOptions { AllowTrailingCommas = true });
            return JsonSerializer.Serialize(jsonDocument, new JsonSerializerOptions
            {
                WriteIndented = true,
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            });
        }
        catch
        {
            return json; // Return the original string in case of an error.
        }
    }

    /// <summary>
    /// JSON highlighting, with automatic layout so the editor resizes with its container.
    /// </summary>
    private StandaloneEditorConstructionOptions EditorConstructionOptions(BlazorMonaco.MonacoEditor editor)
    {
        return new StandaloneEditorConstructionOptions
        {
            Language = "json",
            AutomaticLayout = true,
        };
    }

    /// <summary>
    /// Lets the user edit the left (original) side of the diff.
    /// </summary>
    private DiffEditorConstructionOptions DiffEditorConstructionOptions(BlazorMonaco.MonacoDiffEditor editor)
    {
        return new DiffEditorConstructionOptions
        {
            OriginalEditable = true
        };
    }

    /// <inheritdoc />
    public void Dispose()
    {
        Editor?.Dispose();
        RequestEditor?.Dispose();

        LogEventAggregator?.GetEvent<LogAddedEvent>().Unsubscribe(LogEntryRepositoryOnOnLogEntryAdded);
        LogEventAggregator?.GetEvent<LogDeletedEvent>().Unsubscribe(LogEntryRepositoryOnOnLogEntryAdded);

        // Cancel comes before Dispose so awaiting calls observe cancellation before the source is
        // released.
        _cts.Cancel();
        _cts.Dispose();
    }

    private void ShowContextMenuWithItems(MouseEventArgs args)
    {
        // Value 1 targets the left (original) side and value 2 the right (modified) side in
        // DiffEditorSelectMenuItemClick.
        ContextMenuService.Open(args, new List<ContextMenuItem>
        {
            new() { Text = "Set left", Value = 1 },
            new() { Text = "Set right", Value = 2 }
        }, DiffEditorSelectMenuItemClick);
    }

    async void DiffEditorSelectMenuItemClick(MenuItemEventArgs args)
    {
        ContextMenuService.Close();
        if (_selectedLogEntry is null)
        {
            return;
        }
        
        // Puts a line break after each ';', '?' and '&' of the request, so "a?x=1&y=2" becomes
        // "a?", "x=1&", "y=2" on separate lines, followed by the formatted response.
        string compareString = $"--- REQUEST ---\r\n" +
                               $"{_selectedLogEntry!.GetRequest.Replace(";", ";\r\n").Replace("?", "?\r\n").Replace("&", "&\r\n")}" +
                               $"\r\n--- RESPONSE ---\r\n" +
                               $"{FormatJson(_selectedLogEntry.Response.ResponseData)}";
        
        // The string "1" writes to the original side; any other value writes to the modified side.
        if (args.Value.ToString() == "1")
        {
            var model = await DiffEditor!.OriginalEditor.GetModel();
            await model.SetValue(compareString);
        }
        else
        {
            var model = await DiffEditor!.ModifiedEditor.GetModel();
            await model.SetValue(compareString);
        }
    }

    private async Task DeleteLogEntry()
    {
        // Confirm yields a nullable bool; only an explicit Yes (true) deletes, while No or closing
        // the dialog leaves the entry.
        var result = await DialogService.Confirm("Are you sure you want to delete this entry?", "Confirm", new ConfirmOptions
        {
            OkButtonText = "Yes",
            CancelButtonText = "No"
        });

        if (result == true) // User clicked "Yes"
        {
            // The list itself is not reloaded in this method; only the selection is cleared.
            await LogEntryRepository.DeleteAsync(_selectedLogEntry!, _cts.Token);
            _selectedLogEntry = null; // Clear the selected log entry
            await InvokeAsync(StateHasChanged); // Refresh the UI
        }
    }

    private async Task RowSelect(LogEntryBase logEntry)
    {
        _selectedLogEntry = logEntry as LogEntryBase;

        // An editor may not exist yet; its DidInit handler then fills it later from
        // _selectedLogEntry.
        if (RequestEditor is not null)
        {
            var logForFormatting = logEntry.Request.RequestData;
            await RequestEditor.SetValue(FormatJson(logForFormatting));
        }

        if (Editor is not null)
        {
            var logForFormatting = logEntry.Response.ResponseData;
            await Editor.SetValue(FormatJson(logForFormatting));
        }

        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Runs when the request editor finishes initializing and shows the already selected entry's
    /// request; any exception while reading or setting it shows "Log entry deleted" instead.
    /// </summary>
    private async Task RequestEditorOnDidInit(MonacoEditorBase obj)
    {
        if (_selectedLogEntry is not null)
        {
            try
            {
                var logForFormatting = _selectedLogEntry.Request.RequestData;
                await RequestEditor!.SetValue(FormatJson(logForFormatting));
            }
            catch
            {
                await RequestEditor!.SetValue("Log entry deleted");
            }
        }
    }

    /// <summary>
    /// Response counterpart of RequestEditorOnDidInit, with the same fallback text on any
    /// exception.
    /// </summary>
    private async Task EditorOnDidInit(MonacoEditorBase obj)
    {
        if (_selectedLogEntry is not null)
        {
            try
            {
                var logForFormatting = _selectedLogEntry.Response.ResponseData;
                await Editor!.SetValue(FormatJson(logForFormatting));
            }
            catch
            {
                await Editor!.SetValue("Log entry deleted");
            }
        }
    }

    /// <summary>
    /// Reuses the models with these fixed names when they exist, so a re-initialized diff editor
    /// keeps its contents; a failed lookup is ignored and an empty JSON model is created instead.
    /// </summary>
    private async Task DiffEditorOnDidInit(MonacoEditorBase editor)
    {
        TextModel? originalModel = null;
        try
        {
            originalModel = await MonacoEditorBase.GetModel("diff-editor-originalModel");
        }
        catch
        {}

        if (originalModel is null)
        {
            var value = $"";
            originalModel = await MonacoEditorBase.CreateModel(value, "json", "diff-editor-originalModel");
        }
        
        TextModel? modifiedModel = null;
        try
        {
            modifiedModel = await MonacoEditorBase.GetModel("diff-editor-modifiedModel");
        }
        catch
        {}

        if (modifiedModel is null)
        {
            var value = $"";
            modifiedModel = await MonacoEditorBase.CreateModel(value, "json", "diff-editor-modifiedModel");
        }

        // Binds both models to the diff editor only once both have been resolved or created.
        await DiffEditor!.SetModel(new DiffEditorModel
        {
            Original = originalModel,
            Modified = modifiedModel
        });
    }

    /// <summary>
    /// Tab indexes 2 and 3 refresh the request and response editors from the selected entry when
    /// those editors exist.
    /// </summary>
    private void TabPageChanged(int obj)
    {
        if (obj == 2 && RequestEditor is not null && _selectedLogEntry is not null)
        {
            var logForFormatting = _selectedLogEntry.Request.RequestData;
            RequestEditor.SetValue(FormatJson(logForFormatting));
        }

        if (obj == 3 && Editor is not null && _selectedLogEntry is not null)
        {
            var logForFormatting = _selectedLogEntry.Response.ResponseData;
            Editor.SetValue(FormatJson(logForFormatting));
        }
    }

    /// <summary>
    /// Bound text of the configuration picker, kept equal to the selected configuration's Name.
    /// </summary>
    private string _selectedConfigString = "";
}
