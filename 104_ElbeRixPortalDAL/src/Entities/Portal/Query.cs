/*
 * Stored query entity with a Guid key, query text and a connector name. The Id setter never stores
 * Guid.Empty: it puts a new random Guid in its place.
 */
namespace ElbeRix.Portal.DAL.Entities.Portal {
    public class Query : Entity<System.Guid> {
        public override System.Guid Id {
            get { return base.Id; }
            protected set
            {
                // Example: Reveal.SetId(q, Guid.Empty) gives q a freshly generated Guid. Any other
                // value is kept as given.
                if (value != System.Guid.Empty)
                {
                    base.Id = value;
                }
                else
                {
                    base.Id = System.Guid.NewGuid();
                }
            }
        }

        public virtual string Value { get; set; }
        public virtual string ConnectorName { get; set; }

        public Query()
        {
            // INTENTIONALLY EMPTY
        }

        /// <summary>
        /// Lets outside code set the protected Id setter.
        /// </summary>
        public static class Reveal
        {
            public static void SetId(Query query, System.Guid id)
            {
                query.Id = id;
            }
        }
    }
}
