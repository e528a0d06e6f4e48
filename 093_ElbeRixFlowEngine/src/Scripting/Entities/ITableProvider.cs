using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting.Entities
{
	/// <summary>
	///     Provides the creation of tables for scripting entities.
	/// </summary>
	internal interface ITableProvider
	{
		/// <summary>Create a new table with the given columns.</summary>
		/// <param name="name">The table name.</param>
		/// <param name="columns">The column names to use.</param>
		void CreateTable(string name, IEnumerable<string> columns);
	}
}
