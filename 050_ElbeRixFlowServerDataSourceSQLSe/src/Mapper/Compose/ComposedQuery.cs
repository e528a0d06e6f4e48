namespace ElbeRix.Flow.Server.DataSource.SQLServerBased.Mapper.Compose
{
	/// <summary>
	/// SQL text with the object whose members Dapper binds to its @ parameters.
	/// </summary>
	internal class ComposedQuery
	{
		public ComposedQuery(string query, object parameters)
		{
			Query = query;
			Parameters = parameters;
		}

		public string Query { get; }
		public object Parameters { get; }
	}
}
