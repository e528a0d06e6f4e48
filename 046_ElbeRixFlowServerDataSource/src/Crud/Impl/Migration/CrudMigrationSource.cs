/*
 * Keeps the list of applied migrations in one CRUD-store table, keyed by migration identifier.
 * GetMigrations reads all rows and converts them to ServerMigration objects, and SaveMigration
 * writes one row through InsertOrReplace. No archive tables are declared.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.Migration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Migration
{
	public class CrudMigrationSource : IMigrationSource, ITableDeclarant
	{
		public CrudMigrationSource(ICrudStore store)
		{
			this.Store = store;
		}

		public ICrudStore Store
		{
			get;
		}

		public ICrudStore Archive
		{
			get;
		}

		public System.Collections.Generic.IEnumerable<TableDeclaration> DeclareArchives()
		{
			return new List<TableDeclaration>();
		}

		public System.Collections.Generic.IEnumerable<TableDeclaration> DeclareTables()
		{
			yield return this.Declare<MigrationRecord>();
		}

		public IReadOnlyCollection<ServerMigration> GetMigrations()
		{
			// Returns every stored migration in whatever order the store yields, exposed only as a
			// read-only collection.
			return this.From<List<ServerMigration>>(migrations => migrations.ConvertAll(m => m.ToDomain()));
		}

		public void SaveMigration(ServerMigration migration)
		{
			this.On(migrations => migrations.InsertOrReplace(MigrationRecord.FromDomain(migration)));
		}

		private T From<T>(Func<CrudTable<MigrationRecord>, T> func)
		{
			return this.Store.From<MigrationRecord, T>(func);
		}

		private void On(Action<CrudTable<MigrationRecord>> action)
		{
			this.Store.On<MigrationRecord>(action);
		}
	}


	/// <summary>
	/// Only the identifier and the name are persisted. The identifier is the primary key, so there
	/// is one row per migration.
	/// </summary>
	[Table("DbMigration")]
	public class MigrationRecord
	{
		public static MigrationRecord FromDomain(ServerMigration ser)
		{
			return new MigrationRecord()
			{
				MigrationIdentifier = ser.MigrationIdentifier,
				Name = ser.Name
			};
		}

		public ServerMigration ToDomain()
		{
			return new ServerMigration(this.MigrationIdentifier, this.Name);
		}

		[PrimaryKey]
		public Guid MigrationIdentifier
		{
			get;
			set;
		}

		public String Name
		{
			get;
			set;
		}
	}
}
