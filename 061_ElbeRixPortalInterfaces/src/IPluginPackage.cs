namespace ElbeRix.Portal.Interfaces
{
    /// <summary>
    /// A portlet plug-in as the portal finds it: every package installs, translates, names, copies
    /// and configures its portlets.
    /// </summary>
    public interface IPluginPackage : IInstallable, ITranslatable, IPluginManifest, IChangeable, IConfigurable
    {
    }
}
