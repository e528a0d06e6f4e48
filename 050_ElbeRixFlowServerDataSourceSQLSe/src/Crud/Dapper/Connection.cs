/*
 * Executes SQL for the CRUD sources through Dapper, with query text and parameters produced by
 * composers from table maps keyed by entity type. Every command funnels through WithConnection.
 * While RunInTransaction is active, the _transaction field makes each call reuse the transaction's
 * connection, and a nested InTransaction joins the outer transaction instead of starting a new
 * one. Inserts that need generated keys, and upserts over many items, are run row by row inside
 * one transaction.
 */
using ElbeRix.Flow.Server.DataSource.SQLServerBased.Mapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using ElbeRix.Flow.Server.DataSource.SQLServerBased.Mapper.Compose;
using ElbeRix.Flow.Server.DataSource.Crud; 

namespace ElbeRix.Flow.Server.DataSource.SQLServerBased.Crud.Dapper
{
	/// <summary>
	/// Outside a transaction, every operation opens and closes its own SqlConnection through
	/// WithConnection. No database connection is held between calls, so Dispose has nothing to release.
	/// </summary>
	class Connection : ICrudConnection
	{
		private string ConnectionString { get; }
		private TableMapDictionary Maps { get; }
		/// <summary>
		/// Non-null only while RunInTransaction executes its action; Execute, ExecuteScalar and
		/// Query pass it to Dapper.
		/// </summary>
		private SqlTransaction _transaction;

		public Connection(string connectionString, TableMapDictionary maps)
		{
			// Registers on Dapper's static type map, so DateTime maps to DateTime2 for all Dapper
			// use in the process.
			SqlMapper.AddTypeMap(typeof(DateTime), DbType.DateTime2);
			ConnectionString = connectionString;
			Maps = maps;
		}
			
		public void CreateTable<T>() where T : new()
		{
			var tableMap = new TableMap(typeof(T));
			var mapOrchestrator = new MapOrchestrator();

			var result = Execute(mapOrchestrator.MapTable(tableMap), null);

			//only create the indezes if it is a new table and not if there were only new columns inserted
			if (result > 0)
			{
				foreach (var query in mapOrchestrator.MapIndex(tableMap))
				{
					Execute(query, null);
				}
			}
		}

		public void DropTable<T>() where T : new()
		{	
			var map = new TableMap(typeof(T));
			var mapOrchestrator = new MapOrchestrator();

			// Only the mapped table name is needed to build the drop statement.
			Execute(mapOrchestrator.DropTable(map.TableName), null);
		}

		public void Dispose()
		{
		}

		public int Count<T>(SearchPredicate filter)
		{
			var q = new QueryComposer(Maps).CreateSelectCount<T>(filter);
			return ExecuteScalar<int>(q.Query, q.Parameters);
		}

		public void Delete<T>(SearchPredicate filter)
		{
			var q = new QueryComposer(Maps).CreateDelete<T>(filter);
			Execute(q.Query, q.Parameters);
		}

		public int Execute(string query, object parameters)
		{
			return WithConnection(c => c.Execute(query, parameters, _transaction));
		}

		public T ExecuteScalar<T>(string query, object parameters)
		{
			return WithConnection(c => c.ExecuteScalar<T>(query, parameters, _transaction));
		}

		public void InTransaction(Action action)
		{
			RunInTransaction(action);
		}

		public void Insert<T>(T item)
		{
			var tableMap = Maps.GetTableMap<T>();
			// For identity keys the composed insert returns the new id, which is written back into
			// the item's key property.
			if (tableMap.HasAutoIncPK)
			{
				var id = QueryForAutoPK(new InsertUpdateComposer(tableMap).CreateInsertWithIdentity(), item);
				tableMap.AutoIncProperty.SetValue(item, id);
			}
			else
			{
				Execute(new InsertUpdateComposer(tableMap).CreateInsert(), item);
			}
		}

		public void InsertMany<T>(IEnumerable<T> items)
		{
			// An empty sequence executes nothing; note that items is enumerated again after this
			// check.
			if (items.Any())
			{
				var tableMap = Maps.GetTableMap<T>();
				if (tableMap.HasAutoIncPK)
				{
					// Each row needs its own identity read-back, so rows are inserted one at a
					// time, all under one transaction.
					InTransaction(()=> {
						foreach (var item in items)
						{
							Insert(item);
						}
					});
				}
				else
				{
					var composer = new InsertUpdateComposer(tableMap);
					var q = composer.CreateInsert();
					// Given a sequence, Dapper runs the insert once per element.
					Execute(q, items);
				}
			}
		}

		public void InsertOrReplace<T>(T item)
		{
			var tableMap = Maps.GetTableMap<T>();
			// Without primary keys there is nothing to match an update on, so the item is simply
			// inserted.
			if (!tableMap.PKs.Any())
			{
				Insert(item);
			}
			else
			{
				var composer = new InsertUpdateComposer(tableMap);
				// Upsert by trying the update first: for an item whose key is not yet stored, the
				// update affects 0 rows and the item is then inserted.
				if (Execute(composer.CreateUpdate(), item) == 0)
				{
					Insert(item);
				}
			}
		}

		public void InsertOrReplaceMany<T>(IEnumerable<T> items)
		{
			// The whole batch shares one transaction, so a failing item rolls back all earlier
			// ones.
			InTransaction(() => {
				foreach (var item in items)
				{
					InsertOrReplace(item);
				}
			});
		}
		
		public IEnumerable<T> Query<T>(string query, object parameters)
		{
			return WithConnection(c => c.Query<T>(query, parameters, _transaction));
		}

		private int QueryForAutoPK(string query, object parameters)
		{
			// Single throws unless the insert returns exactly one row.
			return WithConnection(c => c.Query<int>(query, parameters, _transaction).Single());
		}

		public IEnumerable<JointRow<TOuter, TInner>> QueryWithInnerJoin<TOuter, TInner>(SearchPredicate outerFilter, SearchPredicate innerFilter, JoinCondition joinCondition)
		{
			throw new NotSupportedException();
		}

		

		public IEnumerable<T> Query<T>(SearchPredicate filter, OrderByClause orderBy, int? limit, int? skip)
		{
			var q = new QueryComposer(Maps).CreateSelect<T>(filter, orderBy, limit, skip);
			return Query<T>(q.Query, q.Parameters);
		}

		public IEnumerable<TField> Query<T, TField>(SearchPredicate filter, OrderByClause orderBy, string fieldToSelect, bool distinct, int? limit, int? skip)
		{
			var q = new QueryComposer(Maps).CreateSelectSingleField<T>(filter, orderBy, fieldToSelect, distinct, limit, skip);
			// The composed query aliases the field as Value__, read through SingleValue and then
			// unwrapped.
			return Query<SingleValue<TField>>(q.Query, q.Parameters).Select(x => x.Value__);
		}
		
		public void Update<T>(SearchPredicate filter, UpdateInstruction updateInstruction)
		{
			var q = new QueryComposer(Maps).CreateUpdate<T>(filter, updateInstruction);
			Execute(q.Query, q.Parameters);
		}

		private void RunInTransaction(Action action)
		{
			if (_transaction != null)
			{
				// Already inside a transaction: join it; only the outermost call commits or rolls
				// back.
				action();
				return;
			}
			using (var conn = new SqlConnection(ConnectionString))
			{
				conn.Open();
				var transaction = conn.BeginTransaction("TransactionFromTransylvania");
				_transaction = transaction;
				try
				{
					action();
					transaction.Commit();
				}
				catch (Exception)
				{
					// Rolls back, then rethrows the original exception to the caller.
					transaction.Rollback();
					throw;
				}
				finally
				{
					// Cleared in every outcome so later calls go back to opening their own
					// connections.
					_transaction = null;
				}
			}
		}

		private T WithConnection<T>(Func<IDbConnection, T> getData)
		{
			if (_transaction != null)
			{
				return getData(_transaction.Connection);
			}
			using (var conn = new SqlConnection(ConnectionString))
			{
				conn.Open();
				// The connection is disposed after getData returns; Dapper's default buffered
				// Query has already read every row by then.
				return getData(conn);
			}
		}

		public IReadOnlyCollection<KeyValuePair<TKey, int>> GroupCount<T, TKey>(string groupKey, SearchPredicate filter)
		{
			var q = new QueryComposer(Maps).CreateGroupCountQuery<T>(filter, groupKey);
			// ToArray reads every group row before returning.
			return Query<GroupCount<TKey>>(q.Query, q.Parameters).Select(x => new KeyValuePair<TKey, int>(x.GroupKey__, x.Count__)).ToArray();
		}
	}
}
