/*
 * Copies portal configuration from a SQL Server database into the database behind the portal unit
 * of work, as the step that brings the data to 6.3.0.4. Execute first clears Portal, Plugin and
 * Translation through the raw SQL service. Then, for each source table, it opens a command on the
 * SQL Server session's connection and enlists it in that session's transaction. It streams the
 * rows with a data reader and inserts each one through a parameterised native SQL query on the
 * target session, keeping the source Ids. Tables are read in an order that copies Plugin before
 * Command, Portal before Tab, Portlet before Query and Query before Lov, and nothing happens when
 * no SQL Server session exists.
 */
using System;
using NHibernate;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DAL.Enums;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.MigrationEngine.Migration.Migrations
{
    /// <summary>
    /// A migration step that moves rows between two databases rather than only changing a schema:
    /// Execute reads through the SQL Server session and writes through the portal session in the
    /// same call.
    /// </summary>
    public class PortalMigration6_3_0_3_0To6_3_0_4 : IMigration
    {
        /// <summary>
        /// Session that receives the copied rows; every INSERT in Execute runs on it, one statement
        /// per source row.
        /// </summary>
        private readonly PortalUnitOfWork portalUnitOfWork;
        /// <summary>
        /// Session on the SQL Server source; its connection creates every SELECT command, each
        /// command is enlisted in its current transaction, and a null session turns Execute into a
        /// no-op.
        /// </summary>
        private readonly PortalSqlServerUnitOfWork portalSqlServerUnitOfWork;
        /// <summary>
        /// Runs the three DELETE statements that empty Portal, Plugin and Translation before any
        /// copying starts.
        /// </summary>
        private readonly IExecuteRawSqlService executeRawSqlService;

        /// <summary>
        /// Takes all three dependencies by injection and throws ArgumentNullException naming
        /// whichever one is null, so Execute never has to check them.
        /// </summary>
        public PortalMigration6_3_0_3_0To6_3_0_4(IExecuteRawSqlService executeRawSqlService, 
            PortalUnitOfWork portalUnitOfWork, 
            PortalSqlServerUnitOfWork portalSqlServerUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.portalSqlServerUnitOfWork = portalSqlServerUnitOfWork ?? throw new ArgumentNullException(nameof(portalSqlServerUnitOfWork));
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public Version MigrationVersion => new Version(6, 3, 0, 4);

        /// <summary>
        /// Runs the whole copy in one pass with no error handling of its own, so an exception from
        /// any reader or INSERT stops the copy at that row and propagates to the caller.
        /// </summary>
        public void Execute()
        {
            // Without a SQL Server session there is nothing to read, so the method returns before
            // the deletes and leaves the target tables untouched.
            if (this.portalSqlServerUnitOfWork.GetSession() == null)
            {
                return;
            }

            // Empties these three tables first, so that after the copy they hold exactly the
            // source rows with their original Ids.
            executeRawSqlService.Execute("DELETE FROM Portal");
            executeRawSqlService.Execute("DELETE FROM Plugin");
            executeRawSqlService.Execute("DELETE FROM Translation");

            #region get Plugin with New mapping from SQLServer.Plugin 
            // Each block creates a plain ADO.NET command on the session's connection, outside
            // NHibernate's query API, and disposes it with its reader before the next block opens
            // another; SQL Server refuses a second open reader on one connection unless multiple
            // active result sets are enabled, so the blocks must stay sequential.
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                command.CommandText = "Select * from dbo.Plugin";
                // SqlClient requires a command on a connection with an open local transaction to
                // carry that transaction, so ExecuteReader fails without this enlistment; the same
                // step is repeated for every command below.
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    // Each row is inserted as soon as it is read, while the reader is still open,
                    // so the target receives one INSERT per source row.
                    while (reader.Read())
                    {
                        // Both start at 0 and keep that value for any code the switch does not
                        // match, so only the codes listed below get a non-zero type or state.
                        PluginType pluginType = 0;
                        PluginState pluginState = 0;

                        // Column 1 is the plugin code. ExternalCall gives type Edit and state
                        // SystemPlugin, Iframe and Filter give type Filter with state 0, and Chart
                        // gives type 0 with state SystemPlugin.
                        switch (reader[1].ToString())
                        {
                            case "ExternalCall":
                                pluginType = PluginType.Edit;
                                pluginState = PluginState.SystemPlugin;
                                break;
                            case "Iframe":
                            case "Filter":
                                pluginType = PluginType.Filter;
                                break;
                            case "Chart":
                                pluginState = PluginState.SystemPlugin;
                                break;
                        }

                        // SELECT * makes every reader index positional, so the source table's
                        // columns must come in the order Id, Code, Description that the code
                        // binds; type and state come from the switch, not from the source row.
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO Plugin (Id,Code,Description,Type,State) VALUES (:id,:code,:description,:type,:state)")
                                         .SetParameter("id", reader[0], NHibernateUtil.Int32)
                                         .SetParameter("code", reader[1], NHibernateUtil.String)
                                         .SetParameter("description", reader[2], NHibernateUtil.String)
                                         .SetParameter("type", pluginType, NHibernateUtil.Int32)
                                         .SetParameter("state", pluginState, NHibernateUtil.Int32)
                                         .ExecuteUpdate();
                    }
                }
            }
            #endregion

            //get command info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // Command rows are copied after Plugin, so each PluginId read from column 3
                // already names an inserted plugin; CommandType at column 2 is bound as a string.
                command.CommandText = "Select * from dbo.Command";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO Command (Id,Code,CommandType,PluginId) VALUES (:id,:code,:commandType,:pluginId)")
                            .SetParameter("id", reader[0], NHibernateUtil.Int32)
                            .SetParameter("code", reader[1], NHibernateUtil.String)
                            .SetParameter("commandType", reader[2], NHibernateUtil.String)
                            .SetParameter("pluginId", reader[3], NHibernateUtil.Int32)
                            .ExecuteUpdate();
                    }
                }
            }

            //get translation info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // Copies translation keys: columns 0 to 5 map by position to Id, TranslationType,
                // Code, Context, OriginalValue and ParentCode, and all but Id are bound as
                // strings.
                command.CommandText = "Select * from dbo.Translation";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO Translation (Id,TranslationType,Code,Context,OriginalValue,ParentCode) VALUES (:id,:translationType,:code,:context,:originalValue,:parentCode)")
                            .SetParameter("id", reader[0], NHibernateUtil.Int32)
                            .SetParameter("translationType", reader[1], NHibernateUtil.String)
                            .SetParameter("code", reader[2], NHibernateUtil.String)
                            .SetParameter("context", reader[3], NHibernateUtil.String)
                            .SetParameter("originalValue", reader[4], NHibernateUtil.String)
                            .SetParameter("parentCode", reader[5], NHibernateUtil.String)
                            .ExecuteUpdate();
                    }
                }
            }

            //get translation value info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // Runs after Translation, so each TranslationId from column 3 refers to a row
                // copied just above.
                command.CommandText = "Select * from dbo.TranslationValue";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO TranslationValue (Id,Language,Value,TranslationId) VALUES (:id,:language,:value,:translationId)")
                            .SetParameter("id", reader[0], NHibernateUtil.Int32)
                            .SetParameter("language", reader[1], NHibernateUtil.String)
                            .SetParameter("value", reader[2], NHibernateUtil.String)
                            .SetParameter("translationId", reader[3], NHibernateUtil.Int32)
                            .ExecuteUpdate();
                    }
                }
            }

            #region get portal
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // Portal was cleared at the start, so after this block it holds exactly the source
                // portals with their original Ids.
                command.CommandText = "Select * from dbo.Portal";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO Portal (Id,Title,Code) VALUES (:id,:title,:code)")
                                .SetParameter("id", reader[0], NHibernateUtil.Int32)
                                .SetParameter("title", reader[1], NHibernateUtil.String)
                                .SetParameter("code", reader[2], NHibernateUtil.String)
                                .ExecuteUpdate();
                    }
                }
            }
            #endregion

            #region get portal property
            //get portal property info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // Follows Portal, so PortalId in column 3 points at a portal copied above.
                command.CommandText = "Select * from dbo.PortalProperty";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO PortalProperty (Id,PropertyKey,PropertyValue,PortalId) VALUES (:id,:propertyKey,:propertyValue,:portalId)")
                            .SetParameter("id", reader[0], NHibernateUtil.Int32)
                            .SetParameter("propertyKey", reader[1], NHibernateUtil.String)
                            .SetParameter("propertyValue", reader[2], NHibernateUtil.String)
                            .SetParameter("portalId", reader[3], NHibernateUtil.Int32)
                            .ExecuteUpdate();
                    }
                }
            }
            #endregion

            #region get tab
            //get tab info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // Tab rows carry PortalId in column 3 and OrderId in column 4; seven columns are
                // read, indices 0 to 6, in the source table's own order.
                command.CommandText = "Select * from dbo.Tab";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO Tab (Id,Title,Description,PortalId,OrderId,InternalName,Code) VALUES (:id,:title,:description,:portalId,:orderId,:internalName,:code)")
                            .SetParameter("id", reader[0], NHibernateUtil.Int32)
                            .SetParameter("title", reader[1], NHibernateUtil.String)
                            .SetParameter("description", reader[2], NHibernateUtil.String)
                            .SetParameter("portalId", reader[3], NHibernateUtil.Int32)
                            .SetParameter("orderId", reader[4], NHibernateUtil.Int32)
                            .SetParameter("internalName", reader[5], NHibernateUtil.String)
                            .SetParameter("code", reader[6], NHibernateUtil.String)
                            .ExecuteUpdate();
                    }
                }
            }
            #endregion

            #region get section
            //get section info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // Section links to Tab through column 2, so it is copied after Tab.
                command.CommandText = "Select * from dbo.Section";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO Section (Id,OrderId,TabId) VALUES (:id,:orderId,:tabId)")
                            .SetParameter("id", reader[0], NHibernateUtil.Int32)
                            .SetParameter("orderId", reader[1], NHibernateUtil.Int32)
                            .SetParameter("tabId", reader[2], NHibernateUtil.Int32)
                            .ExecuteUpdate();
                    }
                }
            }
            #endregion

            #region get portlet container
            //get portlet container info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // Reads thirteen positional columns, indices 0 to 12, from the source table, whose
                // order must match the binding below.
                command.CommandText = "Select * from dbo.PortletContainer";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // IsHeaderDisabled at index 5 is the only parameter in this migration
                        // bound as a Boolean; SectionId at index 6 refers to a section copied
                        // above.
                        this.portalUnitOfWork.GetSession().CreateSQLQuery(
                            @"INSERT INTO PortletContainer (Id,Title,Width,Height,OrderId,IsHeaderDisabled,SectionId,HeaderColor,Layout,InternalName,HeaderTextColor,Code,GridColumnWidth) 
                                VALUES (:id,:title,:width,:height,:orderId,:isHeaderDisabled,:sectionId,:headerColor,:layout,:internalName,:headerTextColor,:code,:gridColumnWidth)")
                            .SetParameter("id", reader[0], NHibernateUtil.Int32)
                            .SetParameter("title", reader[1], NHibernateUtil.String)
                            .SetParameter("width", reader[2], NHibernateUtil.Int32)
                            .SetParameter("height", reader[3], NHibernateUtil.Int32)
                            .SetParameter("orderId", reader[4], NHibernateUtil.Int32)
                            .SetParameter("isHeaderDisabled", reader[5], NHibernateUtil.Boolean)
                            .SetParameter("sectionId", reader[6], NHibernateUtil.Int32)
                            .SetParameter("headerColor", reader[7], NHibernateUtil.String)
                            .SetParameter("layout", reader[8], NHibernateUtil.Int32)
                            .SetParameter("internalName", reader[9], NHibernateUtil.String)
                            .SetParameter("headerTextColor", reader[10], NHibernateUtil.String)
                            .SetParameter("code", reader[11], NHibernateUtil.String)
                            .SetParameter("gridColumnWidth", reader[12], NHibernateUtil.Int32)
                            .ExecuteUpdate();
                    }
                }
            }
            #endregion

            #region get portlet info
            //get portlet info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // Portlet rows refer to PortletContainer through column 4, and PortletType at
                // column 2 is bound as a string.
                command.CommandText = "Select * from dbo.Portlet";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO Portlet (Id,Title,PortletType,Content,PortletContainerId,InternalName,OrderId,Code) VALUES (:id,:title,:portletType,:content,:portletContainerId,:internalName,:orderId,:code)")
                            .SetParameter("id", reader[0], NHibernateUtil.Int32)
                            .SetParameter("title", reader[1], NHibernateUtil.String)
                            .SetParameter("portletType", reader[2], NHibernateUtil.String)
                            .SetParameter("content", reader[3], NHibernateUtil.String)
                            .SetParameter("portletContainerId", reader[4], NHibernateUtil.Int32)
                            .SetParameter("internalName", reader[5], NHibernateUtil.String)
                            .SetParameter("orderId", reader[6], NHibernateUtil.Int32)
                            .SetParameter("code", reader[7], NHibernateUtil.String)
                            .ExecuteUpdate();
                    }
                }
            }
            #endregion

            #region get portlet property
            //get portlet property info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // Copied after Portlet, with column 3 used as the PortletId.
                command.CommandText = "Select * from dbo.PortletProperty";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO PortletProperty (Id,PropertyKey,PropertyValue,PortletId) VALUES (:id,:propertyKey,:propertyValue,:portletId)")
                            .SetParameter("id", reader[0], NHibernateUtil.Int32)
                            .SetParameter("propertyKey", reader[1], NHibernateUtil.String)
                            .SetParameter("propertyValue", reader[2], NHibernateUtil.String)
                            .SetParameter("portletId", reader[3], NHibernateUtil.Int32)
                            .ExecuteUpdate();
                    }
                }
            }
            #endregion

            #region get portlet command
            //get portlet command info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // Each row links a copied portlet (column 1) to a copied command (column 2), so
                // both of those tables must be filled first.
                command.CommandText = "Select * from dbo.PortletCommand";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO PortletCommand (Id,PortletId,CommandId) VALUES (:id,:portletId,:commandId)")
                            .SetParameter("id", reader[0], NHibernateUtil.Int32)
                            .SetParameter("portletId", reader[1], NHibernateUtil.Int32)
                            .SetParameter("commandId", reader[2], NHibernateUtil.Int32)
                            .ExecuteUpdate();
                    }
                }
            }
            #endregion

            #region get portlet sender
            //get Portlet  sender info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // SenderId and PortletId are read from columns 1 and 2, and both are bound as
                // integers.
                command.CommandText = "Select * from dbo.PortletSender";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO PortletSender (Id, SenderId, PortletId) VALUES (:id,:senderId,:portletId)")
                            .SetParameter("id", reader[0], NHibernateUtil.Int32)
                            .SetParameter("senderId", reader[1], NHibernateUtil.Int32)
                            .SetParameter("portletId", reader[2], NHibernateUtil.Int32)
                            .ExecuteUpdate();
                    }
                }
            }
            #endregion

            #region get query
            //get query info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // The first SELECT keeps only queries whose PortletId matches an existing Portlet,
                // and the second adds queries with no PortletId, so a query pointing at a missing
                // portlet is not copied; UNION also drops duplicate rows. The columns are listed
                // here, so the reader indices follow this select list rather than the table's
                // order.
                command.CommandText = @"SELECT q.[Id]
                                                      ,q.[Value]
                                                      ,q.[PortletId]
                                                      ,q.[ConnectorName]
                                                  FROM [dbo].[Query] q
                                                  INNER JOIN [dbo].[Portlet] p
                                                 ON q.PortletId = p.Id 
                                                 UNION
                                                 SELECT q.[Id]
                                                      ,q.[Value]
                                                      ,q.[PortletId]
                                                      ,q.[ConnectorName]
                                                  FROM [dbo].[Query] q where q.PortletId is null";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Parameters are matched by name, so the INSERT can list ConnectorName
                        // before PortletId while the reader has them the other way round; the Id
                        // is bound as a string, as QueryId is in Lov below.
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO Query (Id, Value, ConnectorName, PortletId) VALUES (:id,:value,:connectorName,:portletId)")
                            .SetParameter("id", reader[0], NHibernateUtil.String)
                            .SetParameter("value", reader[1], NHibernateUtil.String)
                            .SetParameter("portletId", reader[2], NHibernateUtil.Int32)
                            .SetParameter("connectorName", reader[3], NHibernateUtil.String)
                            .ExecuteUpdate();
                    }
                }
            }
            #endregion

            #region get lov
            //get lov info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // Runs after Query, so QueryId in column 4, bound as a string, matches a query
                // copied above.
                command.CommandText = "Select * from dbo.Lov";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO Lov (Id, Code, LovText, LovValue, QueryId) VALUES (:id,:code,:lovText,:lovValue,:queryId)")
                            .SetParameter("id", reader[0], NHibernateUtil.Int32)
                            .SetParameter("code", reader[1], NHibernateUtil.String)
                            .SetParameter("lovText", reader[2], NHibernateUtil.String)
                            .SetParameter("lovValue", reader[3], NHibernateUtil.String)
                            .SetParameter("queryId", reader[4], NHibernateUtil.String)
                            .ExecuteUpdate();
                    }
                }
            }
            #endregion

            #region get variable
            //get GLOBAL variable info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // GlobalVariable has only Id and Code and carries no reference to the other tables
                // copied here.
                command.CommandText = "Select * from dbo.GlobalVariable";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO GlobalVariable (Id, Code) VALUES (:id,:code)")
                            .SetParameter("id", reader[0], NHibernateUtil.Int32)
                            .SetParameter("code", reader[1], NHibernateUtil.String)
                            .ExecuteUpdate();
                    }
                }
            }
            #endregion

            #region get FlowGroupTab
            //Flow Group Tab info
            using (var command = portalSqlServerUnitOfWork.GetSession().Connection.CreateCommand())
            {
                // The inner join on Tab drops FlowGroupTab rows whose TabId matches no source tab;
                // fg.* returns only FlowGroupTab's own columns, read as Id, TabId and RolePath at
                // indices 0 to 2.
                command.CommandText = @"SELECT fg.*
                                                          FROM dbo.FlowGroupTab fg
                                                           INNER JOIN [dbo].[Tab] t ON t.Id  = fg.TabId";
                this.portalSqlServerUnitOfWork.GetSession().Transaction.Enlist(command);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        this.portalUnitOfWork.GetSession().CreateSQLQuery("INSERT INTO FlowGroupTab (Id, TabId, RolePath) VALUES (:id,:tabId,:rolePath)")
                            .SetParameter("id", reader[0], NHibernateUtil.Int32)
                            .SetParameter("tabId", reader[1], NHibernateUtil.Int32)
                            .SetParameter("rolePath", reader[2], NHibernateUtil.String)
                            .ExecuteUpdate();
                    }
                }
            }
            #endregion
        }
    }
}
