/*
 * Declares creating, reading, updating and deleting lists of values keyed by Guid, an existence
 * check by id and name, and reading a list's data source configuration.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Services.ListOfValues;

public interface IListOfValuesService
{
    IEnumerable<LovBaseDto> GetMany();
    LovDto Get(Guid id);
    Guid Create(LovDto lovDto);
    void Update(LovDto lovDto);
    void Delete(Guid id);
    bool Exists(Guid id, string name);
    StandardDataSourceConfiguration GetConfiguration(Guid id);
    /// <summary>
    /// These two convert a configuration between object and string form.
    /// </summary>
    string SerializeConfigurationObject(StandardDataSourceConfiguration configuration);
    StandardDataSourceConfiguration DeserializeConfigurationObject(string configuration);
}
