/*
 * Key/value string pair tied to a portlet by PortletId.
 */
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class PortletProperty : Entity<int>
    {
        public virtual string PropertyKey { get; set; }
        public virtual string PropertyValue { get; set; }

        public static class Reveal
        {
            /// <summary>
            /// Sets the otherwise protected Id from outside the entity.
            /// </summary>
            public static void SetId(PortletProperty portletProperty, int id)
            {
                portletProperty.Id = id;
            }
        }
    }
}
