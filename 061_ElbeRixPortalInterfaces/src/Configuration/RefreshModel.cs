/*
 * Says whether content is refreshable and what refresh time to use.
 */
namespace ElbeRix.Portal.Interfaces.Configuration
{
    public class RefreshModel
    {
        public bool Refreshable { get; set; }

        public int RefreshTime { get; set; }
    }
}
