/*
 * Code-behind for a Blazor page that creates a WELTADOR9 database connector configuration, reusing
 * the generic create logic of CreateBase and adding navigation, two view-state flags and two
 * Syncfusion toasts for error and success messages.
 */
#pragma warning disable IDE1006 // We don't want Blazor component names to end with "Base"

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Hosting;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Pages;
using Syncfusion.Blazor.Notifications;

namespace Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Pages;

#pragma warning restore IDE1006 // We don't want Blazor component names to end with "Base"
public partial class Create : CreateBase<WELTADOR9DatabaseConnectorConfiguration>
{
    /// <summary>
    /// Blazor's dependency injection sets this when it creates the component; the null! initializer
    /// only silences the nullable warning.
    /// </summary>
    [Inject]
    private NavigationManager navigationManager { get; set; } = null!;

    /// <summary>
    /// This flag and isToastShown both start false.
    /// </summary>
    private bool showAdvanced = false;

    private bool isToastShown = false;

    private SfToast toastForError = null!;
    private SfToast toastForSuccess = null!;
}
