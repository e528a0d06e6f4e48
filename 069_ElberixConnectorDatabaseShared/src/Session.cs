/*
 * Wraps a connection and optional transaction for one unit of work, plus an optional cleanup
 * command run on that connection. Commit commits, runs the cleanup once, closes the connection and
 * drops both references. Rollback rolls back and closes but skips the cleanup and keeps the
 * connection reference. Dispose then disposes whatever is still held.
 */
using System;
using System.Data;

namespace Elberix.Connector.Database.Shared
{
    public class Session : ISession, IDisposable
    {
	    private readonly string cleanupCommand;

		private bool isFinished;

        public Session(IDbConnection connection, IDbTransaction transaction, string cleanupCommand, DatabaseLanguage language)
        {
            this.Transaction = transaction;
            this.Connection = connection;
			this.cleanupCommand = cleanupCommand;
            this.Language = language;
        }

        public DatabaseLanguage Language { get; private set; }

        public void Commit()
        {
            if (this.Transaction != null)
            {
                this.Transaction.Commit();
            }

			if (!isFinished)
			{
				Finish();
			}
            this.Connection.Close();
            this.Transaction = null;
            this.Connection = null;
        }

        public void Rollback()
        {
            if (this.Transaction != null)
            {
                this.Transaction.Rollback();
            }

            this.Connection.Close();
            this.Transaction = null;
        }

		/// <summary>
		/// Runs the cleanup command at most once, with the language's timeout, and does nothing
		/// without a cleanup command or connection. The flag is set only after the command
		/// succeeds, so a failed cleanup may run again.
		/// </summary>
		public void Finish()
		{
			if (isFinished)
			{
				return;
			}

			if (string.IsNullOrEmpty(cleanupCommand))
			{
				return;
			}

			if (Connection == null)
			{
				return;
			}

			using (var command = Connection.CreateCommand())
			{
				if (Language.CommandTimeout.HasValue)
				{
					command.CommandTimeout = Language.CommandTimeout.Value;
				}
				command.CommandText = cleanupCommand;
				command.ExecuteNonQuery();
			}
			isFinished = true;
		}

        public IDbTransaction Transaction { get; private set; }
        
		public IDbConnection Connection { get; private set; }

        /// <summary>
        /// Closes an open connection before disposing it.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (this.Transaction != null)
            {
                this.Transaction.Dispose();
                this.Transaction = null;
            }

	        if (this.Connection != null)
			{
				if (this.Connection.State == ConnectionState.Open)
				{
					this.Connection.Close();
				}
				this.Connection.Dispose();
				this.Connection = null;
	        }
        }
    }
}
