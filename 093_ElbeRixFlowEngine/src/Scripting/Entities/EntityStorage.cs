/*
 * Declares the abstract keyed storage for one entity type: save a record, fetch, test or delete by
 * a simple key, and list all rows as a table, with the entity description fixed at construction.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Scripting.Entities
{
    public abstract class EntityStorage
    {
        public EntityStorage(EntityDescription entityDescription)
        {
            EntityDescription = entityDescription;
        }

        public abstract void Save(RecordTrinket e);
        public EntityDescription EntityDescription { get; private set; }

        public abstract RecordTrinket GetByKey(SimpleTrinket key);
        public abstract Boolean ContainsKey(SimpleTrinket key);
        public abstract void DeleteByKey(SimpleTrinket key);
        public abstract TableTrinket ToTable();
    }
}
