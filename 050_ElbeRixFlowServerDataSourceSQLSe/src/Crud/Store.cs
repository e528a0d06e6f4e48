/*
 * Holds the connection string and one TableMapDictionary, and each Connect returns a new
 * Connection that shares those same maps.
 */
using ElbeRix.Flow.Server.DataSource.Crud;
using ElbeRix.Flow.Server.DataSource.SQLServerBased.Crud.Dapper;
using ElbeRix.Flow.Server.DataSource.SQLServerBased.Mapper;

namespace ElbeRix.Flow.Server.DataSource.SQLServerBased.Crud
{
	public class Store : ICrudStore
	{
		private string ConnectionString { get; }
		private TableMapDictionary Maps { get; }

		public Store(string connectionString)
		{
			ConnectionString = connectionString;
			Maps = new TableMapDictionary();
		}

		public ICrudConnection Connect()
		{
			return new Connection(ConnectionString, Maps);
		}
	}
}
