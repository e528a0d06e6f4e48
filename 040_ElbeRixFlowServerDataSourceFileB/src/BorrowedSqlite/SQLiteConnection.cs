using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite;

namespace BorrowedSqlite
{
    /// <summary>
    /// The sqlite-net connection, with table name, primary key, auto-increment and indices taken
    /// from an ITypeAttributeAnalyst when one is given; without one, sqlite-net's own attributes
    /// apply.
    /// </summary>
    public class SQLiteConnection : SQLite.SQLiteConnection
    {
        private static readonly Type MappingType = typeof(TableMapping);
        private static readonly Type ColumnType = typeof(TableMapping.Column);

        private static readonly HashSet<TableMapping> Analysed = new HashSet<TableMapping>();

        private readonly ITypeAttributeAnalyst _analyst;

        public SQLiteConnection(string databasePath) : base(databasePath)
        {
        }

        public SQLiteConnection(string databasePath, ITypeAttributeAnalyst analyst) : base(databasePath)
        {
            _analyst = analyst;
        }

        /// <summary>
        /// sqlite-net writes "primary key" into each key column, which SQLite refuses for more than
        /// one, so a table with a composite key is created here with one table-level key; sqlite-net
        /// then finds it existing and only adds missing columns and the indices.
        /// </summary>
        public new CreateTableResult CreateTable<T>(CreateFlags createFlags = CreateFlags.None)
        {
            var mapping = Analyse(typeof(T), createFlags);
            var keys = mapping.Columns.Where(c => c.IsPK).ToArray();
            if (keys.Length > 1 && GetTableInfo(mapping.TableName).Count == 0)
            {
                var columns = mapping.Columns.Select(c => c.IsPK
                    ? $"\"{c.Name}\" {Orm.SqlType(c, StoreDateTimeAsTicks, StoreTimeSpanAsTicks)} not null"
                    : Orm.SqlDecl(c, StoreDateTimeAsTicks, StoreTimeSpanAsTicks));
                Execute($"create table if not exists \"{mapping.TableName}\" ({string.Join(", ", columns)}, primary key ({string.Join(", ", keys.Select(k => $"\"{k.Name}\""))}))");
            }
            return base.CreateTable<T>(createFlags);
        }

        public new int DropTable<T>()
        {
            Analyse(typeof(T), CreateFlags.None);
            return base.DropTable<T>();
        }

        public new int Insert(object obj)
        {
            Analyse(Orm.GetType(obj), CreateFlags.None);
            return base.Insert(obj);
        }

        public new int InsertOrReplace(object obj)
        {
            Analyse(Orm.GetType(obj), CreateFlags.None);
            return base.InsertOrReplace(obj);
        }

        /// <summary>
        /// All objects are inserted as T, so the sequence is read only once.
        /// </summary>
        public int InsertAll<T>(IEnumerable<T> objects, bool runInTransaction = true)
        {
            Analyse(typeof(T), CreateFlags.None);
            return base.InsertAll(objects, typeof(T), runInTransaction);
        }

        /// <summary>
        /// sqlite-net builds one mapping per type from its own attributes and shares it between all
        /// connections of the process; it is rewritten once from the analyst, so every later use of
        /// the type sees the analyst's view.
        /// </summary>
        private TableMapping Analyse(Type type, CreateFlags createFlags)
        {
            var mapping = GetMapping(type, createFlags);
            if (_analyst == null) return mapping;

            lock (Analysed)
            {
                if (Analysed.Add(mapping))
                {
                    Rewrite(mapping, createFlags);
                }
            }
            return mapping;
        }

        /// <summary>
        /// sqlite-net keeps these settings in private setters, so they are set by reflection.
        /// </summary>
        private void Rewrite(TableMapping mapping, CreateFlags createFlags)
        {
            Set(MappingType, mapping, "TableName", _analyst.GetTableName(mapping.MappedType));

            // sqlite-net maps only properties with a public setter; records also store public
            // properties with an internal or private setter, such as IsArchive.
            var hidden = mapping.MappedType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetSetMethod() == null && p.GetIndexParameters().Length == 0)
                .Select(p => new TableMapping.Column(new WritableProperty(p), createFlags));
            Set(MappingType, mapping, "Columns", mapping.Columns.Concat(hidden).ToArray());
            SetField(mapping, "_insertOrReplaceColumns", mapping.Columns);

            foreach (var column in mapping.Columns.Where(c => c.PropertyInfo != null))
            {
                var isPK = _analyst.IsPK(column.PropertyInfo);
                var isAuto = _analyst.IsAutoInc(column.PropertyInfo);
                Set(ColumnType, column, "IsPK", isPK);
                Set(ColumnType, column, "IsAutoGuid", isAuto && column.ColumnType == typeof(Guid));
                Set(ColumnType, column, "IsAutoInc", isAuto && column.ColumnType != typeof(Guid));
                Set(ColumnType, column, "IsNullable", column.IsNullable && !isPK);
                column.Indices = _analyst.GetIndices(column.PropertyInfo).ToArray();
            }

            // sqlite-net keys rows by one column; a composite key has no such column, and
            // CreateTable declares it on the table.
            var keys = mapping.Columns.Where(c => c.IsPK).ToArray();
            var pk = keys.Length == 1 ? keys[0] : null;
            var autoPk = pk != null && pk.IsAutoInc ? pk : null;
            Set(MappingType, mapping, "PK", pk);
            Set(MappingType, mapping, "HasAutoIncPK", autoPk != null);
            SetField(mapping, "_autoPk", autoPk);
            SetField(mapping, "_insertColumns", mapping.Columns.Where(c => !c.IsAutoInc).ToArray());
            Set(MappingType, mapping, "GetByPrimaryKeySql", pk != null
                ? $"select * from \"{mapping.TableName}\" where \"{pk.Name}\" = ?"
                : $"select * from \"{mapping.TableName}\" limit 1");
        }

        private static void Set(Type type, object target, string property, object value)
        {
            type.GetProperty(property).SetValue(target, value);
        }

        private static void SetField(TableMapping mapping, string field, object value)
        {
            MappingType.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mapping, value);
        }
    }
}
