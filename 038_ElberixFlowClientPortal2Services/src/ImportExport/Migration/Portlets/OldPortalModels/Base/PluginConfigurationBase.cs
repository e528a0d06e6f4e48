/*
 * Abstract base carrying title, refresh, flow-hosting, palette and execution-check settings. Its
 * constructor creates the refresh and flow-hosting models, so those two start non-null while both
 * palette options start null.
 */
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Base;

public abstract class PluginConfigurationBase
{
    public virtual bool isTitleEnabled { get; set; }
    public virtual RefreshModel RefreshModel { get; set; }
    public virtual FlowHostingModel FlowHostingModel { get; set; }
    public virtual PaletteOptions paletteOptions { get; set; }
    public virtual PaletteOptions paletteTextOptions { get; set; }
    public virtual bool IgnoreExecutionCheck { get; set; }

    protected PluginConfigurationBase()
    {
        RefreshModel = new RefreshModel();
        FlowHostingModel = new FlowHostingModel();
    }
}
