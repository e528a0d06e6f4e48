// Plain stand-ins for the MvvmCross 3 plugins the legacy app (086) uses, which NuGet does not serve:
// the messenger, the network plugin's REST request and response types, the plugin bootstrap, and the
// community SQLite plugin (a table per class, kept with Microsoft.Data.Sqlite). Called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Microsoft.Data.Sqlite;

namespace Cirrious.MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage { protected MvxMessage(object sender) { Sender = sender; } public object Sender { get; } }
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action dispose;
        public MvxSubscriptionToken(Guid id, Action dispose) { Id = id; this.dispose = dispose; }
        public Guid Id { get; }
        public void Dispose() => dispose();
    }
    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage;
    }
    /// <summary>Delivers each published message to the subscribers of its type (on the main thread where asked).</summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        /// <summary>
        /// Each subscription holds its action strongly until its token is disposed; MvvmCross's
        /// messenger holds actions weakly by default, so a subscription there also ends once its
        /// token is garbage collected.
        /// </summary>
        private readonly List<(Guid Id, Type Type, Action<object> Action, bool Main)> subscriptions = new();
        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> action, bool main)
        {
            var id = Guid.NewGuid();
            lock (subscriptions) subscriptions.Add((id, typeof(TMessage), m => action((TMessage)m), main));
            return new MvxSubscriptionToken(id, () => { lock (subscriptions) subscriptions.RemoveAll(s => s.Id == id); });
        }
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage => Add(deliveryAction, false);
        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage => Add(deliveryAction, true);
        public void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage => token?.Dispose();
        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<(Guid Id, Type Type, Action<object> Action, bool Main)> targets;
            // Subscribers to a base message type also receive derived messages here; MvvmCross's
            // hub looks up subscriptions by the exact type the message is published as.
            lock (subscriptions) targets = subscriptions.Where(s => s.Type.IsInstanceOfType(message)).ToList();
            foreach (var s in targets)
                if (s.Main && Mvx.TryResolve<IMvxMainThreadDispatcher>(out var d)) d.RequestMainThreadAction(() => s.Action(message));
                else s.Action(message);
        }
    }
}

namespace Cirrious.MvvmCross.Plugins.Network.Rest
{
    public class MvxRestRequest
    {
        public MvxRestRequest(string url, string verb = "GET", string accept = "application/json", object tag = null) : this(new Uri(url), verb, accept, tag) { }
        public MvxRestRequest(Uri uri, string verb = "GET", string accept = "application/json", object tag = null)
        {
            Uri = uri; Verb = verb; Accept = accept; Tag = tag; Headers = new Dictionary<string, string>();
        }
        public Uri Uri { get; set; }
        public string Verb { get; set; }
        public string Accept { get; set; }
        public string ContentType { get; set; }
        public string UserAgent { get; set; }
        public object Tag { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        public ICredentials Credentials { get; set; }
        public CookieContainer CookieContainer { get; set; }
        public Dictionary<string, object> Options { get; set; }
        public virtual bool NeedsRequestStream => false;
        public virtual void ProcessRequestStream(Stream stream) { }
    }
    public abstract class MvxTextBasedRestRequest : MvxRestRequest
    {
        protected MvxTextBasedRestRequest(string url, string verb, string accept, object tag) : base(url, verb, accept, tag) { ContentType = "application/json"; }
        public override bool NeedsRequestStream => true;
        public override void ProcessRequestStream(Stream stream)
        {
            var text = BodyText;
            var bytes = System.Text.Encoding.UTF8.GetBytes(text ?? "");
            stream.Write(bytes, 0, bytes.Length);
        }
        protected abstract string BodyText { get; }
    }
    /// <summary>A request whose body is its Body object written by the JSON converter the caller hands it.</summary>
    public class MvxJsonRestRequest<T> : MvxTextBasedRestRequest where T : class
    {
        public MvxJsonRestRequest(string url, string verb = "POST", string accept = "application/json", object tag = null) : base(url, verb, accept, tag) { }
        public T Body { get; set; }
        public Func<CrossCore.Platform.IMvxJsonConverter> JsonConverterProvider { get; set; }
        protected override string BodyText => (JsonConverterProvider?.Invoke()?.SerializeObject(Body)) ?? Newtonsoft.Json.JsonConvert.SerializeObject(Body);
    }
    public class MvxRestResponse
    {
        public object Tag { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public CookieCollection CookieCollection { get; set; }
    }
    public class MvxStreamRestResponse : MvxRestResponse { public Stream Stream { get; set; } }
    public class MvxDecodedRestResponse<T> : MvxRestResponse { public T Result { get; set; } }
}

namespace Cirrious.CrossCore.Plugins
{
    public interface IMvxPlugin { void Load(); }
    public interface IMvxPluginLoader { void EnsureLoaded(); }
    /// <summary>A plugin bootstrap: loading it runs the plugin's loader.</summary>
    public class MvxPluginBootstrapAction<TPluginLoader> where TPluginLoader : IMvxPluginLoader, new()
    {
        public virtual void Run() => new TPluginLoader().EnsureLoaded();
    }
}

namespace Cirrious.MvvmCross.Community.Plugins.Sqlite
{
    [AttributeUsage(AttributeTargets.Property)] public class PrimaryKeyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class AutoIncrementAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class IgnoreAttribute : Attribute { }

    public interface ISQLiteConnectionFactory { ISQLiteConnection Create(string address); }
    public interface ITableQuery<T> : IEnumerable<T> { }
    public interface ISQLiteConnection : IDisposable
    {
        int CreateTable<T>();
        ITableQuery<T> Table<T>() where T : new();
        int Insert(object obj);
        int Update(object obj);
        int Delete(object obj);
        int DeleteAll<T>();
        void RunInTransaction(Action action);
        void BeginTransaction();
        void Commit();
        void Rollback();
        void Close();
    }

    /// <summary>The plugin's loader: registers the connection factory, whose databases are files in the app's files folder.</summary>
    public class PluginLoader : CrossCore.Plugins.IMvxPluginLoader
    {
        public void EnsureLoaded() => Mvx.RegisterSingleton(typeof(ISQLiteConnectionFactory), new SQLiteConnectionFactory());
        private sealed class SQLiteConnectionFactory : ISQLiteConnectionFactory
        {
            public ISQLiteConnection Create(string address) =>
                new SQLiteConnection(Path.IsPathRooted(address) ? address : Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, address));
        }
    }

    /// <summary>One table per class: a column per public read/write property, keyed by its [PrimaryKey] property.</summary>
    public sealed class SQLiteConnection : ISQLiteConnection
    {
        private readonly SqliteConnection db;
        private SqliteTransaction transaction;
        public SQLiteConnection(string path) { db = new SqliteConnection("Data Source=" + path); db.Open(); }

        private static PropertyInfo[] Columns(Type t) => t.GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetCustomAttribute<IgnoreAttribute>() == null).ToArray();
        private static PropertyInfo Key(Type t) => Columns(t).FirstOrDefault(p => p.GetCustomAttribute<PrimaryKeyAttribute>() != null);
        private static string SqlType(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t == typeof(int) || t == typeof(long) || t == typeof(bool) || t.IsEnum ? "INTEGER" : t == typeof(double) || t == typeof(float) || t == typeof(decimal) ? "REAL" : t == typeof(byte[]) ? "BLOB" : "TEXT";
        }
        private static object ToDb(object v) => v switch { null => DBNull.Value, Guid g => g.ToString(), DateTime d => d.ToString("o"), Enum e => Convert.ToInt64(e), bool b => b ? 1 : 0, _ => v };
        private static object FromDb(object v, Type t)
        {
            if (v is DBNull) return null;
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(Guid)) return Guid.Parse((string)v);
            if (t == typeof(DateTime)) return DateTime.Parse((string)v, null, System.Globalization.DateTimeStyles.RoundtripKind);
            if (t.IsEnum) return Enum.ToObject(t, v);
            if (t == typeof(bool)) return Convert.ToInt64(v) != 0;
            return t == typeof(byte[]) ? v : Convert.ChangeType(v, t);
        }
        private SqliteCommand Command(string sql, params object[] values)
        {
            var c = db.CreateCommand(); c.CommandText = sql; c.Transaction = transaction;
            for (var i = 0; i < values.Length; i++) c.Parameters.AddWithValue("@p" + i, ToDb(values[i]));
            return c;
        }

        /// <summary>
        /// This only creates a table that is missing; sqlite-net's CreateTable also adds a column
        /// for each mapped property that an existing table lacks.
        /// </summary>
        public int CreateTable<T>()
        {
            var key = Key(typeof(T));
            var cols = Columns(typeof(T)).Select(p => $"\"{p.Name}\" {SqlType(p.PropertyType)}" +
                (p == key ? " PRIMARY KEY" + (p.GetCustomAttribute<AutoIncrementAttribute>() != null ? " AUTOINCREMENT" : "") : ""));
            return Command($"CREATE TABLE IF NOT EXISTS \"{typeof(T).Name}\" ({string.Join(", ", cols)})").ExecuteNonQuery();
        }
        /// <summary>
        /// All rows are read when this is called and returned as a fixed list; sqlite-net's Table
        /// gives a lazy query that runs when enumerated and can be filtered in SQL.
        /// </summary>
        public ITableQuery<T> Table<T>() where T : new()
        {
            var cols = Columns(typeof(T));
            var rows = new List<T>();
            using (var r = Command($"SELECT * FROM \"{typeof(T).Name}\"").ExecuteReader())
                while (r.Read())
                {
                    var row = new T();
                    foreach (var p in cols) { var i = r.GetOrdinal(p.Name); p.SetValue(row, FromDb(r.GetValue(i), p.PropertyType)); }
                    rows.Add(row);
                }
            return new TableQuery<T>(rows);
        }
        public int Insert(object obj)
        {
            var t = obj.GetType();
            var auto = Key(t) is { } k && k.GetCustomAttribute<AutoIncrementAttribute>() != null ? k : null;
            var cols = Columns(t).Where(p => p != auto).ToArray();
            var n = Command($"INSERT INTO \"{t.Name}\" ({string.Join(", ", cols.Select(p => $"\"{p.Name}\""))}) VALUES ({string.Join(", ", cols.Select((p, i) => "@p" + i))})",
                cols.Select(p => p.GetValue(obj)).ToArray()).ExecuteNonQuery();
            if (auto != null) auto.SetValue(obj, Convert.ChangeType(Command("SELECT last_insert_rowid()").ExecuteScalar(), auto.PropertyType));
            return n;
        }
        public int Update(object obj)
        {
            var t = obj.GetType(); var key = Key(t);
            var cols = Columns(t).Where(p => p != key).ToArray();
            var values = cols.Select(p => p.GetValue(obj)).Append(key.GetValue(obj)).ToArray();
            return Command($"UPDATE \"{t.Name}\" SET {string.Join(", ", cols.Select((p, i) => $"\"{p.Name}\" = @p{i}"))} WHERE \"{key.Name}\" = @p{cols.Length}", values).ExecuteNonQuery();
        }
        public int Delete(object obj)
        {
            var t = obj.GetType(); var key = Key(t);
            return Command($"DELETE FROM \"{t.Name}\" WHERE \"{key.Name}\" = @p0", key.GetValue(obj)).ExecuteNonQuery();
        }
        public int DeleteAll<T>() => Command($"DELETE FROM \"{typeof(T).Name}\"").ExecuteNonQuery();
        public void BeginTransaction() => transaction ??= db.BeginTransaction();
        public void Commit() { transaction?.Commit(); transaction = null; }
        public void Rollback() { transaction?.Rollback(); transaction = null; }
        /// <summary>
        /// A nested call joins the outer transaction, so a failing inner action rolls nothing back
        /// by itself; sqlite-net runs each call under a savepoint and rolls back to it on failure.
        /// </summary>
        public void RunInTransaction(Action action)
        {
            var own = transaction == null;
            BeginTransaction();
            try { action(); if (own) Commit(); }
            catch { if (own) Rollback(); throw; }
        }
        public void Close() => db.Close();
        public void Dispose() { transaction?.Dispose(); db.Dispose(); }

        private sealed class TableQuery<T>(List<T> rows) : ITableQuery<T>
        {
            public IEnumerator<T> GetEnumerator() => rows.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => rows.GetEnumerator();
        }
    }
}
