/*
 * Links a portlet to a command by command id.
 */
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class PortletCommand : Entity<int>
    {
        public virtual int CommandId { get; set; }

        public static class Reveal
        {
            /// <summary>
            /// Sets the otherwise protected Id from outside the entity.
            /// </summary>
            public static void SetId(PortletCommand command, int id)
            {
                command.Id = id;
            }
        }
    }
}
