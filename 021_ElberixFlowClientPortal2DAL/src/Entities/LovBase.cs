/*
 * Holds a named entity keyed by Guid that can cascade from another one through
 * CascadingLookupLovId.
 */
using System;

namespace Elberix.Flow.Client.Portal2.DAL.Entities
{
    public class LovBase : Entity<System.Guid>
    {
        public virtual string Name { get; set; }
		public virtual bool IsCascading { get; set; }
		public virtual Guid? CascadingLookupLovId { get; set; }

        public static class Reveal
        {
            /// <summary>
            /// Sets the protected Id of a Lov from code outside the entity hierarchy.
            /// </summary>
            public static void SetId(Lov lov, Guid id)
            {
                lov.Id = id;
            }
        }
    }
}
