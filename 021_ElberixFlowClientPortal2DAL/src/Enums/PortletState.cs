/*
 * Defines three stored values, 0 to 2. The other five names are aliases of them.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Enums
{
    public enum PortletState
    {
        New = 0,
        ConfiguredWithErrors = 1,
        Configured = 2,
        Draft = New,
        Error = ConfiguredWithErrors,
        Published = Configured,
        Ok = Configured,
        Copied = Configured
    }
}
