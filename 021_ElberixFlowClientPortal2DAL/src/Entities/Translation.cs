using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.DAL.Entities
{
    /// <summary>
    /// Holds one translatable text under a key, with its original value, the optional title and Id
    /// of its navigation item, container or portlet, and a TranslationType. TranslationValues holds
    /// the per-language values, and TranslationMapping stores the Guid Id as a string.
    /// </summary>
    public class Translation : Entity<Guid>
    {
        public virtual string TranslationKey { get; set; }
        public virtual string OriginalValue { get; set; }
        public virtual string NavigationItemTitle { get; set; }
        public virtual int? NavigationItemId { get; set; }
        public virtual string PortletContainerTitle { get; set; }
        public virtual int? PortletContainerId { get; set; }
        public virtual string PortletTitle { get; set; }
        public virtual int? PortletId { get; set; }
        public virtual Enums.TranslationType TranslationType { get; set; }
        public virtual IList<TranslationValue> TranslationValues { get; set; }

        public static class Reveal
        {
            public static void SetId(Translation t, Guid id)
            {
                t.Id = id;
            }
        }
    }
}
