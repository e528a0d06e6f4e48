using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting.Entities
{
    /// <summary>
    /// Storage over a table provider; the table is created as soon as the storage is constructed.
    /// </summary>
    internal class TableEntityStorage : EntityStorage
    {
        private readonly ITableProvider _tableProvider;

        public TableEntityStorage(EntityDescription ed,  ITableProvider provider) : base(ed)
        {
            _tableProvider = provider;
            CreateTables(ed, provider);
        }


        /// <summary>
        /// Only the entity's own table is created; nested records are flattened into it rather than
        /// given tables of their own.
        /// </summary>
        private void CreateTables(EntityDescription ed, ITableProvider provider)
        {
            CreateTable(ed.Name, ed.Contents);
        }

        private void CreateTable(string name, IComplexContents contents)
        {
            _tableProvider.CreateTable(name, FlattenedContents(contents, name));
        }

        /// <summary>
        /// Yields the names of simple members, then recurses into record members; members of other
        /// kinds are left out. The prefix grows per level, e.g. "order_address"; top-level names
        /// stay bare and each nested name is the member key joined to the prefix of its level, so
        /// a nested "id" and a top-level "id" give different column names.
        /// </summary>
        private IEnumerable<string> FlattenedContents(IComplexContents contents, string prefix, bool prefixSimpleMembers = false)
        {
            return contents.Members.Where(m => m.Value.IsSimple()).Select(m => prefixSimpleMembers ? prefix + "_" + m.Key : m.Key).Concat(
                contents.Members.Where(m => m.Value.IsRecord()).SelectMany(m => FlattenedContents(m.Value.AsRecord().ComplexContents, prefix + "_" + m.Key, prefixSimpleMembers: true)));
        }

        public override void Save(RecordTrinket e)
        {
            throw new System.NotImplementedException();
        }

        public override void DeleteByKey(SimpleTrinket key)
        {
            throw new System.NotImplementedException();
        }

        public override TableTrinket ToTable()
        {
            throw new System.NotImplementedException();
        }

        public override RecordTrinket GetByKey(SimpleTrinket key)
        {
            throw new System.NotImplementedException();
        }

        public override bool ContainsKey(SimpleTrinket key)
        {
            throw new System.NotImplementedException();
        }
    }
}
