/*
 * Runs raw SQL and existence checks through the NHibernate session held by the portal unit of
 * work. Execute sends a statement as an update and can flush the session afterwards. RowExists and
 * ColumnExists build ADO.NET commands directly on the session's connection and enlist them in the
 * session's current transaction, so they run inside it.
 */
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using NHibernate;
using System.Data;

namespace Elberix.Flow.Client.Portal2.Services;

public class ExecuteRawSqlService : IExecuteRawSqlService
{
    private readonly IPortalUnitOfWork portalUnitOfWork;

    public ExecuteRawSqlService(IPortalUnitOfWork portalUnitOfWork)
    {
        this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
    }

    /// <summary>
    /// The statement runs first and the flush second, so with useFlush the session's pending
    /// changes are written after the raw SQL, not before it.
    /// </summary>
    public void Execute(string sql, bool useFlush = false)
    {
        portalUnitOfWork.GetSession().CreateSQLQuery(sql).ExecuteUpdate();
        
        if (useFlush)
        {
            portalUnitOfWork.Flush();
        }
    }

    /// <summary>
    /// Returns true once one matching row is read. The value travels as a parameter, and null is
    /// sent as an empty string, so a null value matches rows holding empty text, not NULL.
    /// </summary>
    public bool RowExists(string tableName, string columnName, string value)
    {
        var exists = false;
        
        using (var command = portalUnitOfWork.GetSession().Connection.CreateCommand())
        {
            command.CommandText = $"SELECT {columnName} FROM {tableName} WHERE {columnName} = @value";

            var parameter = command.CreateParameter();
            parameter.ParameterName = "@value";
            parameter.Value = value ?? string.Empty;
            command.Parameters.Add(parameter);
            
            // The command is made on the bare connection, so it joins the session's open
            // transaction only through this call.
            portalUnitOfWork.GetSession().Transaction.Enlist(command);
            
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    exists = true;
                    
                    break;
                }
            }
        }

        return exists;
    }
    
    public bool ColumnExists(string tableName, string columnName)
    {
        var exists = false;
        
        using (var command = portalUnitOfWork.GetSession().Connection.CreateCommand())
        {
            command.CommandText = $"PRAGMA table_info({tableName})";
            
            portalUnitOfWork.GetSession().Transaction.Enlist(command);
            
            using (var reader = command.ExecuteReader())
            {
                var nameIndex = reader.GetOrdinal("Name");

                while (reader.Read())
                {
                    if (reader.GetString(nameIndex).Equals(columnName))
                    {
                        exists = true;
                        
                        break;
                    }
                }
            }
        }

        return exists;
    }
}
