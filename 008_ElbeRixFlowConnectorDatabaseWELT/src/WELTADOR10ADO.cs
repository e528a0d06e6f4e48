/*
 * Hands out IDbConnection objects backed by a Weltador FndConnection: either a fresh connection
 * authenticated by an access token, or a pooled one. Without a token, the connector name, user,
 * password, instance and flow user id are hashed into a key, and Pool<FndConnection> is asked for
 * an item under that key, with a factory that builds FndConnectionPoolItem. The pooled wrapper
 * applies credentials and RunAs on Open, clears them on Close, and frees the item on Close or
 * Dispose. Any exception inside it marks the item broken and clears RunAs before rethrowing.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Security.Cryptography;
using System.Text;
using Weltador.Fnd.AccessProvider;
using Weltador.Fnd.Data.ADONetProvider;
using ElbeRix.Flow.Connector.Pooling;

namespace ElbeRix.Flow.Connector.Database.WELTADOR10
{
    public class WELTADOR10ADO
    {
        /// <summary>
        /// Returns an unopened wrapper; the caller must call Open before use and Close or Dispose
        /// afterwards so a pooled item is released.
        /// </summary>
        public static IDbConnection GetFndAPConnection(string connectorInstanceName, string user, string pwd, string instance, string flowUserIdIfInitOrCleanupCommandIsUsed, string runAs, string accessToken, int? connectionTimeout)
        {
            // The lambda below captures this variable, not its value, so items built by the pool
            // receive the hash assigned further down; createPoolItem must not run before that
            // assignment.
            string key = null;

            Func<FndConnection> createConnection = () =>
            {
                var fndconn = new FndConnection
                {
                    ConnectionString = instance,
                    CatchExceptions = false,
                    InteractiveMode = false,
                    DebugSettings = new FndDebugSettings
                    {
                        DebugMode = false
                    }
                };

                // The given value is multiplied by 1000, so 30 becomes 30000; when null, the
                // FndConnection keeps its own timeout.
                if (connectionTimeout != null)
                    fndconn.ConnectionTimeout = (int) connectionTimeout * 1000;

                return fndconn;
            };

            Func<IPoolItem<FndConnection>> createPoolItem = () => new FndConnectionPoolItem
            {
                Key = key,
                CreationTime = DateTime.Now,
                Connection = createConnection()
            };

            // A non-blank token bypasses the pool and the key; user, pwd and runAs are then
            // ignored, and each call builds a new FndConnection.
            if (!string.IsNullOrWhiteSpace(accessToken))
                return new OpenIdFndConnection(createConnection(), accessToken);

            // runAs, accessToken and connectionTimeout are not part of the key, so requests that
            // differ only in these map to the same pool key.
            var connectionKeyIngredients = connectorInstanceName + user + pwd + instance + flowUserIdIfInitOrCleanupCommandIsUsed;
            // SHA-256 yields 32 bytes, so the key is always a 44-character Base64 string whatever
            // the input length.
            key = Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(connectionKeyIngredients)));

            var conn = Pool<FndConnection>.GetPoolItem(key, createPoolItem);

            return new FndPooledDbConnection(conn, user, pwd, runAs);
        }

        /// <summary>
        /// Several wrappers over time share one pooled FndConnection, so per-user state
        /// (credentials, RunAs) is set on Open and reset on Close so it does not carry over to the
        /// next user of the item.
        /// </summary>
        private class FndPooledDbConnection : IDbConnection
        {
            private readonly FndConnection fndConnection;
            private readonly IPoolItem<FndConnection> poolItem;
            private readonly string userName;
            private readonly string password;
            private readonly string runAsUserId;
            private readonly FndAPConnection fndApConnection;

            /// <summary>
            /// Credentials are only stored here; they reach the FndConnection when Open runs.
            /// </summary>
            public FndPooledDbConnection(IPoolItem<FndConnection> poolItem, string userName, string password, string runAsUserId = null)
            {
                fndConnection = poolItem.Connection;
                this.poolItem = poolItem;
                this.userName = userName;
                this.password = password;
                this.runAsUserId = runAsUserId;

                // Each wrapper gets its own FndAPConnection, but it sits on the FndConnection
                // shared through the pool item.
                fndApConnection = new FndAPConnection(poolItem.Connection);
            }

            /// <summary>
            /// Clears RunAs but not the credentials, unlike Close; either one sets IsInUse back to
            /// false.
            /// </summary>
            public void Dispose()
            {
                BreakPoolItemOnException(() =>
                {
                    if (fndConnection != null)
                        fndConnection.RunAs = null;

                    fndApConnection.Dispose();
                    poolItem.IsInUse = false;
                });
            }

            public IDbTransaction BeginTransaction() => 
                BreakPoolItemOnException(() => fndApConnection.BeginTransaction());

            public IDbTransaction BeginTransaction(IsolationLevel il) =>
                BreakPoolItemOnException(() => fndApConnection.BeginTransaction(il));

            /// <summary>
            /// Credentials are reset to null before the FndAPConnection closes, then the item is
            /// released by clearing IsInUse.
            /// </summary>
            public void Close()
            {
                BreakPoolItemOnException(() =>
                {
                    if (fndConnection != null)
                    {
                        fndConnection.RunAs = null;
                        fndConnection.SetCredentials(null, null);
                    }

                    fndApConnection.Close();
                    poolItem.IsInUse = false;
                });
            }
            public void ChangeDatabase(string databaseName) => BreakPoolItemOnException(() => fndApConnection.ChangeDatabase(databaseName));

            public IDbCommand CreateCommand() =>
                BreakPoolItemOnException(() => fndApConnection.CreateCommand());

            /// <summary>
            /// Credentials and RunAs must be on the shared FndConnection before
            /// FndAPConnection.Open runs, since the previous user's values were cleared.
            /// </summary>
            public void Open()
            {
                BreakPoolItemOnException(() =>
                {
                    fndConnection.SetCredentials(userName, password);
                    // A blank or whitespace-only runAs is treated as none, so "  " becomes null.
                    fndConnection.RunAs = !string.IsNullOrWhiteSpace(runAsUserId) ? runAsUserId : null;

                    fndApConnection.Open();
                });
            }

            public string ConnectionString
            {
                get => BreakPoolItemOnException(() => fndApConnection.ConnectionString);
                set => BreakPoolItemOnException(() => fndApConnection.ConnectionString = value);
            }

            public int ConnectionTimeout => BreakPoolItemOnException(() => fndApConnection.ConnectionTimeout);

            public string Database => BreakPoolItemOnException(() => fndApConnection.Database);

            public ConnectionState State => BreakPoolItemOnException(() => fndApConnection.State);

            /// <summary>
            /// Adapts an Action to the generic wrapper by returning a dummy 0; the inner catch
            /// performs the same reset and rethrow, so the failure still propagates to the caller.
            /// </summary>
            private void BreakPoolItemOnException(Action action) => BreakPoolItemOnException(() =>
            {
                try
                {
                    action();
                }
                catch
                {
                    if (fndConnection != null)
                        fndConnection.RunAs = null;

                    poolItem.IsBroken = true;
                    throw;
                }
                return 0;
            });

            /// <summary>
            /// Any exception from the wrapped call marks the pool item broken and clears RunAs; the
            /// bare throw keeps the original exception and stack trace for the caller.
            /// </summary>
            private T BreakPoolItemOnException<T>(Func<T> func)
            {
                try
                {
                    return func();
                }
                catch
                {
                    if (fndConnection != null)
                        fndConnection.RunAs = null;

                    poolItem.IsBroken = true;
                    throw;
                }
            }
        }

        /// <summary>
        /// Token-based connection that lives outside the pool; no pool item is involved, so nothing
        /// is marked in use or broken.
        /// </summary>
        private class OpenIdFndConnection : IDbConnection
        {
            private readonly FndConnection fndConnection;
            private readonly string accessToken;
            private readonly FndAPConnection fndApConnection;

            /// <summary>
            /// The token is only kept here and is applied to the FndConnection in Open.
            /// </summary>
            public OpenIdFndConnection(FndConnection fndConnection, string accessToken)
            {
                this.fndConnection = fndConnection;
                this.accessToken = accessToken;
                fndApConnection = new FndAPConnection(fndConnection);
            }

            public void Dispose()
            {
                fndApConnection.Dispose();
            }

            public IDbTransaction BeginTransaction() =>
                fndApConnection.BeginTransaction();

            public IDbTransaction BeginTransaction(IsolationLevel il) =>
                fndApConnection.BeginTransaction(il);

            public void Close() => fndApConnection.Close();

            public void ChangeDatabase(string databaseName) => fndApConnection.ChangeDatabase(databaseName);

            public IDbCommand CreateCommand() => fndApConnection.CreateCommand();

            /// <summary>
            /// The token is set on every Open, before FndAPConnection.Open is called.
            /// </summary>
            public void Open()
            {
                CleanupOnException(() =>
                {
                    fndConnection.SetToken(accessToken);
                    fndApConnection.Open();
                });
            }

            public string ConnectionString
            {
                get => CleanupOnException(() => fndApConnection.ConnectionString);
                set => CleanupOnException(() => fndApConnection.ConnectionString = value);
            }

            public int ConnectionTimeout => CleanupOnException(() => fndApConnection.ConnectionTimeout);

            public string Database => CleanupOnException(() => fndApConnection.Database);

            public ConnectionState State => CleanupOnException(() => fndApConnection.State);

            /// <summary>
            /// Same adapter pattern as in the pooled wrapper: the action runs inside a Func
            /// returning 0, and any exception is rethrown unchanged.
            /// </summary>
            private void CleanupOnException(Action action) => CleanupOnException(() =>
            {
                try
                {
                    action();
                    return 0;
                }
                catch
                {
                    throw;
                }
            });

            private T CleanupOnException<T>(Func<T> func)
            {
                try
                {
                    return func();
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Pool entry holding one FndConnection; the pool reads IsInUse, IsBroken and IsTooOld, and
        /// the pooled wrapper sets the first two.
        /// </summary>
        private class FndConnectionPoolItem : IPoolItem<FndConnection>
        {
            public FndConnection Connection { get; set; }
            public string Key { get; set; }
            public DateTime CreationTime { get; set; }
            public DateTime LastUsageTime { get; set; }
            public bool IsInUse { get; set; }
            public bool IsBroken { get; set; }

            /// <summary>
            /// Uses strict greater-than on minutes since LastUsageTime: an item last used 61
            /// minutes ago is too old, while one at exactly 60 minutes is not.
            /// </summary>
            public bool IsTooOld => (DateTime.Now - LastUsageTime).TotalMinutes > 60.00;

            /// <summary>Releases the item back to the pool; the connection stays open for the next user.</summary>
            public void Dispose() => IsInUse = false;
        }
    }
}
