/*
 * Sets up table-backed storage for an entity description. On construction it asks the table
 * provider to create one table named after the entity. The column names come from flattening the
 * entity's contents: record-valued members are expanded recursively into their simple members,
 * with underscore-joined prefixes.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting.Entities
{
    internal class TableEntityStorage : EntityStorage
    {
        private readonly ITableProvider _tableProvider;

        public TableEntityStorage(EntityDescription ed, ITableProvider provider) : base(ed)
        {
            _tableProvider = provider;
            // This must run after _tableProvider is assigned, because CreateTable reads the field
            // and not the provider argument.
            CreateTables(ed, provider);
        }

        private void CreateTables(EntityDescription ed, ITableProvider provider)
        {
            CreateTable(ed.Name, ed.Contents);
        }

        private void CreateTable(string name, IComplexContents contents)
        {
            _tableProvider.CreateTable(name, FlattenedContents(contents, name));
        }

        /// <summary>
        /// Example: for entity Order with members Id (simple) and Address (a record holding
        /// Street), the columns are Id, then Order_Address_Street. Top-level simple members stay
        /// unprefixed, while nested ones carry the full path.
        /// </summary>
        private IEnumerable<string> FlattenedContents(IComplexContents contents, string prefix, bool prefixSimpleMembers = false)
        {
            var x = contents.Members.Where(m => m.Value.IsRecord())
                    .SelectMany(m => FlattenedContents(m.Value.AsRecord().ComplexContents, prefix + "_" + m.Key, prefixSimpleMembers: true));
            // Simple members come first, followed by all nested columns. Members that are neither
            // simple nor record are dropped.
            return contents.Members.Where(m => m.Value.IsSimple()).Select(m => prefixSimpleMembers ? prefix + "_" + m.Key : m.Key).Concat(x);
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
