using System;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Services;

/// <summary>
/// Disposable, so cached metadata and connections are released when the service is disposed.
/// </summary>
public interface IDatabaseMetadataService : IDisposable
{
	/// <summary>
	///  Retrieves and caches the types of the table and it's columns.
	/// </summary>
	/// <param name="tableName">The name of the table.</param>
	Task CacheTableTypes(string tableName);

	/// <summary>
	/// Returns the type of the indicated column.
	/// </summary>
	/// <param name="tableName">The name of the table.</param>
	/// <param name="columnName">The name of the column.</param>
	/// <returns>The column type.</returns>
	string GetColumnType(string tableName, string columnName);
}
