/*
 * Abstract store for the records of one described entity, addressed by simple key values, with
 * operations to save, look up, test and delete by key and to list all records as a table.
 */
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting.Entities
{
    public abstract class EntityStorage
    {
        public EntityStorage(EntityDescription entityDescription)
        {
            EntityDescription = entityDescription;
        }

        public EntityDescription EntityDescription { get; private set; }

        public abstract void Save(RecordTrinket e);
        public abstract RecordTrinket GetByKey(SimpleTrinket key);
        public abstract bool ContainsKey(SimpleTrinket key);
        public abstract void DeleteByKey(SimpleTrinket key);
        public abstract TableTrinket ToTable();
    }
}
