/*
 * Reads and writes a portlet's configuration string, keyed by portlet id.
 */
namespace ElbeRix.Portal.Interfaces
{
    public interface IPortletConfigurationService
    {
        string Get(int portletId);

        void Set(int portletId, string configuration);
    }
}
