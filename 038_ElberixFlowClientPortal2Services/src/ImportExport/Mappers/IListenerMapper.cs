using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;

/// <summary>
/// Used in the export/import process where this mapper will contain all the necessary logic regarding mapping/fixing
/// listeners to each other. 
/// </summary>
public interface IListenerMapper
{
    /// <summary>
    /// This method will call all the private methods where the fixing/mapping happens.
    /// </summary>
    /// <returns>
    /// All the configurations where the mapping is needed and available so that they're
    /// ready to be saved.
    /// </returns>
    IList<IPluginConfiguration> ApplyMappers();
}
