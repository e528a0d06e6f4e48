/*
 * Runs SQL text against DB2 for IBM i through the iSeries ADO.NET provider and returns either a
 * filled DataTable or a single value. Each call opens its own connection and disposes it before
 * returning, so calls share no connection state. If an initialization or cleanup command is
 * configured, the query runs inside a ReadCommitted TransactionScope: the initialization command
 * runs first and the cleanup command after the query. If neither is configured, the query runs
 * directly with no scope.
 */
using System;
using System.Data;
using IBM.Data.DB2.iSeries;
using System.Transactions;

namespace ElbeRix.Portal.DAL.DataProviders
{
    public class Db2DataProvider : IDataProvider
    {
        /// <summary>
        /// Required: the constructor rejects null, but it accepts an empty string.
        /// </summary>
        private readonly string connectionString;
        private readonly string initializationCommand;
        /// <summary>
        /// Both this and the initialization command are optional, and null or empty skips them.
        /// Setting either one moves both execute methods onto the transaction-scoped path.
        /// </summary>
        private readonly string cleanupCommand;

        public Db2DataProvider(string connectionString, string initializationCommand, string cleanupCommand)
        {
            if (connectionString == null)
            {
                throw new ArgumentNullException("connectionString");
            }

            this.connectionString = connectionString;
            this.initializationCommand = initializationCommand;
            this.cleanupCommand = cleanupCommand;
        }

        /// <summary>
        /// Loads every row into a new DataTable, so the result can still be used after the reader
        /// and connection are disposed. sqlQuery is sent as given, with no parameters.
        /// </summary>
        public DataTable ExecuteQuery(string sqlQuery)
        {
            DataTable returnDataTable;
            using (iDB2Connection connection = new iDB2Connection(this.connectionString))
            {
                connection.Open();
                if (!string.IsNullOrEmpty(this.initializationCommand) || !string.IsNullOrEmpty(this.cleanupCommand))
                {
                    // Required joins the caller's ambient transaction if one exists and otherwise
                    // starts a new one. When it joins, the existing transaction must also be
                    // ReadCommitted, or the constructor throws.
                    using (var scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted }))
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(this.initializationCommand))
                            {
                                using (iDB2Command cmdCUR = new iDB2Command(this.initializationCommand, connection))
                                {
                                    cmdCUR.ExecuteNonQuery();
                                }
                            }

                            using (iDB2Command command = new iDB2Command(sqlQuery, connection) { CommandType = CommandType.Text })
                            {
                                using (iDB2DataReader reader = command.ExecuteReader())
                                {
                                    returnDataTable = new DataTable();
                                    returnDataTable.Load(reader);
                                }
                            }
                        }
                        finally
                        {
                            // Sitting in finally, the cleanup runs after the query even when the
                            // initialization command or the query throws, as long as the ambient
                            // transaction has not reached Committed.
                            if (System.Transactions.Transaction.Current.TransactionInformation.Status != TransactionStatus.Committed)
                            {
                                // Execute the cleanup command
                                if (!string.IsNullOrEmpty(this.cleanupCommand))
                                {
                                    using (iDB2Command cmdCUR = new iDB2Command(this.cleanupCommand, connection))
                                    {
                                        cmdCUR.ExecuteNonQuery();
                                    }
                                }
                            }
                        }
                        // Complete is reached only when no exception escaped. Without it,
                        // disposing the scope rolls the transaction back.
                        scope.Complete();
                    }
                }
                else
                {
                    using (iDB2Command command = new iDB2Command(sqlQuery, connection))
                    {
                        using (iDB2DataReader reader = command.ExecuteReader())
                        {
                            returnDataTable = new DataTable();
                            returnDataTable.Load(reader);
                        }
                    }
                }
            }

            return returnDataTable;
        }

        /// <summary>
        /// Uses the same connection and scope pattern as ExecuteQuery, but returns the first column
        /// of the first row. An empty result gives null, and a SQL NULL gives DBNull.Value.
        /// </summary>
        public object ExecuteScalar(string sqlQuery)
        {
            object scalar;
            using (iDB2Connection connection = new iDB2Connection(this.connectionString))
            {
                connection.Open();
                if (!string.IsNullOrEmpty(this.initializationCommand) || !string.IsNullOrEmpty(this.cleanupCommand))
                {
                    using (var scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted }))
                    {
                        if (!string.IsNullOrEmpty(this.initializationCommand))
                        {
                            using (iDB2Command cmdCUR = new iDB2Command(this.initializationCommand, connection))
                            {
                                cmdCUR.ExecuteNonQuery();
                            }
                        }

                        using (iDB2Command command = new iDB2Command(sqlQuery, connection) { CommandType = CommandType.Text })
                        {
                            scalar = command.ExecuteScalar();
                        }

                        // Unlike in ExecuteQuery, this cleanup is not in a finally block, so it
                        // runs only when both the initialization command and the query completed
                        // without throwing.
                        if (!string.IsNullOrEmpty(this.cleanupCommand))
                        {
                            using (iDB2Command cmdCUR = new iDB2Command(this.cleanupCommand, connection))
                            {
                                cmdCUR.ExecuteNonQuery();
                            }
                        }

                        scope.Complete();
                    }
                }
                else {
                    using (iDB2Command command = new iDB2Command(sqlQuery, connection))
                    {
                        scalar = command.ExecuteScalar();
                    }
                }
            }

            return scalar;
        }
    }
}
