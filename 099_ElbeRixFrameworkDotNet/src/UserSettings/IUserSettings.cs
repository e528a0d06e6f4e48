/*
 * Exposes typed settings of a parameterless ZalsaZoSerializable type and persists them through
 * Save.
 */
using ElbeRix.Framework.Json.BackwordCompatibility;

namespace ElbeRix.Framework.DotNet.UserSettings
{
    public interface IUserSettings<out T> where T : ZalsaZoSerializable, new()
    {
        T Settings { get; }
        void Save();
    }
}
