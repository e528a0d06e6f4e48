/*
 * Moves the stored value of each "GenericDocumentViewerUrl" portlet's query into the portlet's own
 * Content column, then deletes that query row. Execute first reads every matching portlet with its
 * optional query into memory and only then issues the updates and deletes. Every command is
 * enlisted in the unit of work's current session transaction, so committing or rolling back stays
 * with the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Migrations
{
    /// <summary>
    /// Migration script that moves generic document viewer url from query to portlet
    /// </summary>
    public class GenericDocumentViewerUrlMigration6301To6302 : IMigration
    {
        private readonly PortalSqlServerUnitOfWork portalUnitOfWork;

        /// <summary>
        /// Throws ArgumentNullException when no unit of work is given, because each step of Execute
        /// reads its connection and transaction from it.
        /// </summary>
        public GenericDocumentViewerUrlMigration6301To6302(PortalSqlServerUnitOfWork portalUnitOfWork)
        {
            if (portalUnitOfWork == null)
            {
                throw new ArgumentNullException("portalUnitOfWork");
            }

            this.portalUnitOfWork = portalUnitOfWork;
        }

        public Version MigrationVersion
        {
            get
            {
                return new Version(6, 3, 0, 2);
            }
        }

        public void Execute()
        {
            // read all necessary data ...
            List<dynamic> items = new List<dynamic>();
            using (var command = this.portalUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // The left join keeps portlets that have no query, with QueryId and QueryValue
                // null; a portlet with several queries yields one row per query.
                command.CommandText = @"
                 select p.Id, p.Content, q.Id as QueryId, q.Value as QueryValue 
                 from Portlet p 
                 left join Query q on q.PortletId = p.Id
                 where p.PortletType = 'GenericDocumentViewerUrl'";

                // Enlisting ties the select to the session transaction so it runs together with
                // the writes below.
                this.portalUnitOfWork.GetSession().Transaction.Enlist(command);
                // All rows are buffered into items before any write, so the reader is closed by
                // the time the update and delete commands run on the same connection.
                using (IDataReader dataReader = command.ExecuteReader())
                {
                    while (dataReader.Read())
                    {
                        var portletId = dataReader["Id"] as int? ?? default(int?);
                        var content = dataReader["Content"] as string;
                        // A database null arrives as DBNull, which the as cast turns into a null
                        // Guid?, marking a portlet without a query.
                        var queryId = dataReader["QueryId"] as Guid? ?? default(Guid?);
                        var queryValue = dataReader["QueryValue"] as string;

                        items.Add(new { Id = portletId, Content = content, QueryId = queryId, QueryValue = queryValue });
                    }
                }
            }

            // update portlets ..
            if (items.Count > 0)
            {
                foreach (var item in items)
                {
                    // Rows without a query are skipped and their portlet Content stays as it was.
                    if (item.QueryId != null)
                    {
                        // For a portlet with two query rows this update runs twice, and the row
                        // read last decides the final Content.
                        using (var updatePortletChildCommand = this.portalUnitOfWork.GetSession().Connection.CreateCommand())
                        {
                            updatePortletChildCommand.CommandText = "UPDATE Portlet SET Content = @QueryValue WHERE Id = @PortletId";
                            this.portalUnitOfWork.GetSession().Transaction.Enlist(updatePortletChildCommand);

                            var parameter = new SqlParameter
                            {
                                ParameterName = "@QueryValue",
                                Value = item.QueryValue
                            };

                            var parameter1 = new SqlParameter
                            {
                                ParameterName = "@PortletId",
                                Value = item.Id
                            };

                            updatePortletChildCommand.Parameters.Add(parameter);
                            updatePortletChildCommand.Parameters.Add(parameter1);

                            updatePortletChildCommand.ExecuteNonQuery();
                        }

                        // The query row is deleted only after its value has been written into the
                        // portlet.
                        using (var updateQueryChildCommand = this.portalUnitOfWork.GetSession().Connection.CreateCommand())
                        {
                            updateQueryChildCommand.CommandText = "DELETE FROM Query WHERE Id = @QueryId";
                            this.portalUnitOfWork.GetSession().Transaction.Enlist(updateQueryChildCommand);

                            var parameter = new SqlParameter
                            {
                                ParameterName = "@QueryId",
                                Value = item.QueryId
                            };

                            updateQueryChildCommand.Parameters.Add(parameter);

                            updateQueryChildCommand.ExecuteNonQuery();
                        }
                    }
                }
            }
        }
    }
}
