using System;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.Services
{
    public class ExecuteRawSqlService : IExecuteRawSqlService
    {
        private readonly PortalUnitOfWork portalUnitOfWork;

        public ExecuteRawSqlService(PortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public void Execute(string sql, bool useFlush = false)
        {
            portalUnitOfWork.GetSession().CreateSQLQuery(sql).ExecuteUpdate();
            if (useFlush)
            {
                portalUnitOfWork.Flush();
            }
        }

        public bool RowExists(string tableName, string columnName, string value)
        {
            bool found = false;
            using (var cmd = portalUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // The table and column names go straight into the command text, while the compared
                // value is sent as the @value parameter, with null sent as an empty string.
                cmd.CommandText = "SELECT " + columnName + " FROM " + tableName + " WHERE " + columnName + " = @value";
                var parameter = cmd.CreateParameter();
                parameter.ParameterName = "@value";
                parameter.Value = value ?? string.Empty;
                cmd.Parameters.Add(parameter);

                portalUnitOfWork.GetSession().Transaction.Enlist(cmd);
                using (var dr = cmd.ExecuteReader())
                {
                    // One row is enough: found becomes true and the loop stops.
                    while (dr.Read())
                    {
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }

        public bool ColumnExists(string tableName, string columnName)
        {
            bool found = false;
            using (var cmd = portalUnitOfWork.GetSession().Connection.CreateCommand())
            {
                cmd.CommandText = "PRAGMA table_info(" + tableName + ")";
                portalUnitOfWork.GetSession().Transaction.Enlist(cmd);
                using (var dr = cmd.ExecuteReader())
                {
                    var nameOrdinal = dr.GetOrdinal("Name");
                    while (dr.Read())
                    {

                        // The column name is compared case-sensitively.
                        if (dr.GetString(nameOrdinal).Equals(columnName))
                        {
                            found = true;
                            break;
                        }
                    }
                }
            }
            return found;
        }
    }
}
