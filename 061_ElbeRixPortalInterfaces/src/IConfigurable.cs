/*
 * Supplies a configuration object with nothing filled in, returned as a string.
 */
namespace ElbeRix.Portal.Interfaces
{
    public interface IConfigurable
    {
        string GetEmptyConfigurationObject();
    }
}
