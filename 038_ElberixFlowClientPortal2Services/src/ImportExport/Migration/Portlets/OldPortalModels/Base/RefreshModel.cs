/*
 * Holds whether something refreshes and its refresh time as an integer.
 */
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Base;

public class RefreshModel
{
    public bool Refreshable { get; set; }
    public int RefreshTime { get; set; }
}
