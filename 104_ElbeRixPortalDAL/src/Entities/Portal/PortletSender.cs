/*
 * Links a portlet to a sender by sender id.
 */
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class PortletSender : Entity<int>
    {
        public virtual int SenderId { get; set; }

        public static class Reveal
        {
            public static void SetId(PortletSender sender, int id)
            {
                // Sets the otherwise protected Id from outside the entity.
                sender.Id = id;
            }
        }
    }
}
