/*
 * Implements the transaction that FndAPConnection hands out. Commit and Rollback send COMMIT or
 * ROLLBACK as a PL/SQL command built through the connection's factory, so they run on the activity
 * context when one is set. Both need the connection reference, which Dispose clears.
 */
using System.Data.Common;
using System.Data;
using Weltador.Fnd.AccessProvider.PLSQL;

namespace Weltador.Fnd.Data.ADONetProvider
{
   public class FndAPTransaction : DbTransaction
   {
      FndAPConnection connection;

      internal FndAPTransaction(FndAPConnection connection)
      {
         this.connection = connection;
      }

      #region Private Members

      protected override void Dispose(bool disposing)
      {
         connection = null;
         base.Dispose(disposing);
      }

      #endregion

      #region Public Members

      public override void Rollback()
      {
         FndPLSQLCommand cmd = FndAPConnection.CreateFndPLSQLCommand(this.connection);
         cmd.CommandText = "ROLLBACK";
         cmd.ExecuteNonQuery();
      }

      /// <summary>
      /// The transaction stays the connection's active one afterwards, so the next BeginTransaction
      /// returns this same object.
      /// </summary>
      public override void Commit()
      {
         FndPLSQLCommand cmd = FndAPConnection.CreateFndPLSQLCommand(this.connection);
         cmd.CommandText = "COMMIT";
         cmd.ExecuteNonQuery();
      }

      protected override DbConnection DbConnection
      {
         get { return connection; }
      }

      /// <summary>
      /// Reports ReadCommitted whatever level was requested.
      /// </summary>
      public override System.Data.IsolationLevel IsolationLevel
      {
         get
         {
            return System.Data.IsolationLevel.ReadCommitted;
         }
      }


      #endregion
   }
}
