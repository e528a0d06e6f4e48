/*
 * Adds to the create and edit page bases the severity, text and visibility of the message shown
 * after a save, each read from HasFailed, ErrorMessage and CreateDone.
 */
using Syncfusion.Blazor.Notifications;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Pages;

// The outcome of a save as the connector pages that show it in a message (068) read it.
public partial class CreateBase<T>
{
    /// <summary>
    /// Null until a page sets ShowInformationMessage; after that the set value wins over
    /// CreateDone, so a closed message stays closed.
    /// </summary>
    private bool? showInformationMessage;

    protected bool ConfigurationMaybeSaved => CreateDone;
    protected MessageSeverity MessageSeverity => HasFailed ? MessageSeverity.Error : MessageSeverity.Success;
    protected string InformationMessageText => HasFailed ? ErrorMessage : "Connector configuration successfully saved";
    protected bool ShowInformationMessage { get => showInformationMessage ?? CreateDone; set => showInformationMessage = value; }
}

public partial class EditBase<T>
{
    private bool? showInformationMessage;

    protected MessageSeverity MessageSeverity => HasFailed ? MessageSeverity.Error : MessageSeverity.Success;
    protected string InformationMessageText => HasFailed ? ErrorMessage : "Connector configuration successfully saved";
    protected bool ShowInformationMessage { get => showInformationMessage ?? CreateDone; set => showInformationMessage = value; }
}
