using System.ComponentModel.DataAnnotations;

namespace Elberix.Connector.Service.Core.Areas.FlowServer.Model;

/// <summary>
/// A Flow server partner as the Flow server pages show it: its address and the user the
/// connector signs in with.
/// </summary>
public class FlowServer
{
    public Guid Id { get; set; }

    public string Name { get; set; }

    [Required]
    public string Url { get; set; }

    public string Version { get; set; }

    public string User { get; set; }

    public string Password { get; set; }

    /// <summary>The server's log-in call.</summary>
    public string LoginUrl => Url.TrimEnd('/') + "/login";
}

/// <summary>The text a progress dialog shows; the page updates it while the work runs.</summary>
public class ProgressDialogModel : global::Elberix.Connector.Service.Core.Pages.Dialogs.GenericDialogModel
{
}
