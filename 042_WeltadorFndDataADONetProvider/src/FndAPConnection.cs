/*
 * Adapts the Weltador access-provider connection to the ADO.NET DbConnection model, so generic
 * data code can create commands, readers and transactions over it. Setting ConnectionString parses
 * semicolon-separated keyword=value pairs into server, user and password fields. It then pushes
 * them onto an underlying FndConnection, which is created lazily if none was passed in. When an
 * activity context has been supplied, the static factory helpers build PL/SQL commands on that
 * context; otherwise they use the FndConnection. One transaction object is kept per connection and
 * reused until ClearActiveTransaction or Dispose drops it.
 */
using Weltador.Fnd.AccessProvider;
using Weltador.Fnd.AccessProvider.Activity;
using Weltador.Fnd.AccessProvider.Db;
using Weltador.Fnd.AccessProvider.PLSQL;
using Weltador.Fnd.Core.Diagnostics;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;

namespace Weltador.Fnd.Data.ADONetProvider
{
   public class FndAPConnection : DbConnection
   {
      /// <summary>
      /// Backing field for the FndConnection property; stays null until a constructor supplies a
      /// connection or the property getter creates a default one.
      /// </summary>
      private FndConnection server;
      /// <summary>
      /// When non-null, the command factories and the forced synchronous-mode switch act on this
      /// context instead of on the FndConnection.
      /// </summary>
      private FndActivityContext activityContext;
      /// <summary>
      /// Shared transaction returned by every BeginDbTransaction call until ClearActiveTransaction
      /// resets it.
      /// </summary>
      private FndAPTransaction activeTransaction;
      /// <summary>
      /// Changed only by Open and Close; it starts as Closed, the default enum value.
      /// </summary>
      private ConnectionState connectionState;
      private string connectString;
      /// <summary>
      /// Value of the server keyword, reported as DataSource and passed to FndConnection as its
      /// connection string.
      /// </summary>
      private string serverConnectString;
      private string username;
      private string password;

      /// <summary>
      /// Saved asynchronous mode while synchronous mode is forced; HasValue also serves as the flag
      /// that forcing is in effect, so a restore happens at most once per force.
      /// </summary>
      private bool? storedAsynchronousMode = null;

      /// <summary>
      /// Empty strings rather than null let DataSource and the credentials be read before any
      /// connection string is set.
      /// </summary>
      public FndAPConnection()
      {
         connectString = string.Empty;
         serverConnectString = string.Empty;
         username = string.Empty;
         password = string.Empty;
      }

      /// <summary>
      /// Registers the connection with a designer container so it is disposed along with it; a null
      /// container is rejected only after the default fields are set.
      /// </summary>
      public FndAPConnection( IContainer container ) : this()
      {
         if (container == null)
            throw new ArgumentNullException("container");

         container.Add(this);
      }

      /// <summary>
      /// Wraps an existing access-provider connection; if null is passed, the FndConnection getter
      /// creates a default one on first use.
      /// </summary>
      public FndAPConnection( FndConnection connection)
      {
         this.server = connection;
         this.storedAsynchronousMode = null;
         connectString = string.Empty;
         serverConnectString = string.Empty;
         username = string.Empty;
         password = string.Empty;
      }

      public FndAPConnection(FndConnection connection, IContainer container)
         : this(connection)
      {
         if (container == null)
            throw new ArgumentNullException("container");

         container.Add(this);
      }


      /// <summary>
      /// Clearing the saved mode means a later ForceSynchronousMode = false restores nothing, so
      /// whichever target was forced keeps AsynchronousMode false.
      /// </summary>
      public void SetActivityContext(FndActivityContext ctx)
      {
         activityContext = ctx;
         this.storedAsynchronousMode = null;
      }

      public FndAPCommand CreateFndAPCommand()
      {
         return new FndAPCommand(this);
      }

      [
      Browsable(false),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
      DefaultValue(false),
      EditorBrowsable(EditorBrowsableState.Never)
      ]
      public bool ForceSynchronousMode
      {
         set
         {
            if( value == true )
            {
               if( !storedAsynchronousMode.HasValue )
                  SetForcedSynchronousMode();
            }
            else
            {
               if( storedAsynchronousMode.HasValue )
                  RestoreForcedSynchronousMode();
            }
         }
      }

      /// <summary>
      /// The target is the activity context if one is set, otherwise the FndConnection;
      /// RestoreForcedSynchronousMode makes the same choice, so the saved value returns to the
      /// target it came from.
      /// </summary>
      private void SetForcedSynchronousMode()
      {
         if (ActivityContext != null)
         {
            storedAsynchronousMode = ActivityContext.AsynchronousMode;
            ActivityContext.AsynchronousMode = false;
         }
         else
         {
            storedAsynchronousMode = FndConnection.AsynchronousMode;
            FndConnection.AsynchronousMode = false;
         }
      }

      private void RestoreForcedSynchronousMode()
      {
         if (ActivityContext != null)
         {
            ActivityContext.AsynchronousMode = storedAsynchronousMode.Value;
         }
         else
         {
            FndConnection.AsynchronousMode = storedAsynchronousMode.Value;
         }
         // Reset so that the next true value saves the mode afresh.
         storedAsynchronousMode = null;
      }

      /// <summary>
      /// Lazily creates a default connection with debug mode on and exception catching and
      /// interactive mode off. Example: a connection built with the parameterless constructor gets
      /// its server here the first time ConnectionString is set.
      /// </summary>
      internal FndConnection FndConnection
      {
         get
         {
            if (server == null)
            {
               server = new FndConnection();
               server.DebugSettings = new FndDebugSettings();
               server.DebugSettings.DebugMode = true;
               server.CatchExceptions = false;
               server.InteractiveMode = false;
            }
               
            return server;
         }
      }

      internal FndActivityContext ActivityContext
      {
         get
         {
            return activityContext;
         }
      }

      /// <summary>
      /// Each factory prefers the activity context over the raw connection, so commands are built
      /// on the context whenever SetActivityContext supplied one.
      /// </summary>
      internal static FndPLSQLSelectCommand CreateFndPLSQLSelectCommand(FndAPConnection connection)
      {
         if (connection.ActivityContext != null)
            return new FndPLSQLSelectCommand(connection.ActivityContext);
         else
            return new FndPLSQLSelectCommand(connection.FndConnection);
      }

      internal static FndPLSQLCommand CreateFndPLSQLCommand(FndAPConnection connection)
      {
         if (connection.ActivityContext != null)
            return new FndPLSQLCommand(connection.ActivityContext);
         else
            return new FndPLSQLCommand(connection.FndConnection);
      }

      internal static FndPLSQLCommandCollection CreateFndPLSQLCommandCollection(FndAPConnection connection)
      {
         if (connection.ActivityContext != null)
            return new FndPLSQLCommandCollection(connection.ActivityContext);
         else
            return new FndPLSQLCommandCollection(connection.FndConnection);
      }

      /// <summary>
      /// Built exactly like CreateFndPLSQLSelectCommand; cursor selects use the same command type.
      /// </summary>
      internal static FndPLSQLSelectCommand CreateFndPLSQLCursorSelectCommand(FndAPConnection connection)
      {
         if (connection.ActivityContext != null)
            return new FndPLSQLSelectCommand(connection.ActivityContext);
         else
            return new FndPLSQLSelectCommand(connection.FndConnection);
      }

      /// <summary>
      /// Disposing the transaction drops its reference to this connection, and clearing the field
      /// lets the next BeginDbTransaction create a fresh one.
      /// </summary>
      internal void ClearActiveTransaction()
      {
         if (activeTransaction != null)
         {
            activeTransaction.Dispose();
            activeTransaction = null;
         }
      }

      public override void ChangeDatabase(string databaseName)
      {
         throw new NotSupportedException("ChangeDatabase not supported");
      }

      /// <summary>
      /// The isolation level is ignored, and a call made while a transaction is active returns that
      /// same object instead of nesting a new one.
      /// </summary>
      protected override DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel)
      {
         if (activeTransaction == null)
         {
            activeTransaction = new FndAPTransaction(this);
         }

         return activeTransaction;
      }

      public override System.Data.ConnectionState State
      {
         get
         {
            return connectionState;
         }
      }

      public override string DataSource
      {
         get
         {
            return serverConnectString;
         }
      }

      [
      Browsable(false)
      ]
      public override string ServerVersion
      {
         get
         {
            return "3.0.0.0";
         }
      }

      public override string ConnectionString
      {
         get
         {
            return connectString;
         }

         // Order matters: parsing fills serverConnectString, username and password before they are
         // copied to FndConnection. Example: "Server=s;User Id=u" sets server s and user u, while
         // an omitted password keeps its earlier value.
         set
         {
            connectString = value;
            ParseConnectionString(connectString);
            FndConnection.ConnectionString = this.serverConnectString;
            FndConnection.SetCredentials(username, password);
         }
      }

      /// <summary>
      /// Splits on ';' and then on '='. A bare keyword gets an empty value, and an empty segment,
      /// such as the one after a trailing semicolon, is skipped. A segment with more than one '='
      /// throws, so values cannot contain ';' or '='.
      /// </summary>
      private void ParseConnectionString(string connectionString)
      {
         string[] parts = connectString.Split( new char[]{';'});
         
         //
         //  Parse the connection string
         //
         foreach( string part in parts )
         {
            // try "<keyword>=<value"
            string[] keyvalue = part.Split( new char[]{'='});
            
            if (keyvalue.Length == 0)
               throw new ArgumentException("Missing value in expression " + part);

            if (keyvalue.Length == 1)
            {
               // try just  "<keyword>"
               string keyword = keyvalue[0];
               if (keyword != "")
                 SetKey(keyword, string.Empty);
            }
            else if (keyvalue.Length == 2)
            {
               string keyword = keyvalue[0];
               string value = keyvalue[1];

               SetKey(keyword, value);
            }
            else
            {
               throw new ArgumentException("Too many values in expression " + part);
            }
         }
      }

      /// <summary>
      /// Keywords match without regard to case but are not trimmed, so "USER ID" is accepted while
      /// " user id" or "userid" throws.
      /// </summary>
      private void SetKey(string keyword, string value)
      {
         string k = keyword.ToLowerInvariant();

         if (k == "user id")
         {
            username = value;
         }
         else if (k == "password")
         {
            password = value;
         }
         else if (k == "server")
         {
            serverConnectString = value;
         }
         else
         {
            throw new ArgumentException("Keyword " + keyword +  " is not allowed");
         }
      }

      protected override DbCommand CreateDbCommand()
      {
         return new FndAPCommand(this);
      }

      /// <summary>
      /// Releases the transaction first, then marks the connection Closed, then lets the base class
      /// finish disposal.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         ClearActiveTransaction();
 
         Close();

         base.Dispose(disposing);
      }

      /// <summary>
      /// Only records the state; no call to the server is made here.
      /// </summary>
      public override void Open()
      {
         connectionState = ConnectionState.Open;
      }

      public override void Close()
      {
         connectionState = ConnectionState.Closed;
      }

      public override string Database
      {
         get
         {
            return string.Empty;
         }
      }

      /// <summary>
      /// Reading this creates the default FndConnection if none exists yet.
      /// </summary>
      public override int ConnectionTimeout
      {
         get { return FndConnection.ConnectionTimeout; }
      }
   }
}
