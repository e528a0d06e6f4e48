/*
 * Holds a flow-hosting on/off switch and a minimum height used while active.
 */
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Base;

public class FlowHostingModel
{
    public bool Enabled { get; set; }
    public int MinHeightWhileActive { get; set; }
}
