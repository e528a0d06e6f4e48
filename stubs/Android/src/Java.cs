// Stand-in for the Java interop layer of .NET for Android (Java.Lang, Java.Util, Java.IO, Java.Interop):
// plain managed objects, no JVM behind them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Java.Interop
{
    public interface IJavaPeerable : IDisposable { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ExportAttribute : Attribute { public ExportAttribute() { } public ExportAttribute(string name) { } }
    public static class JavaObjectExtensions
    {
        /// <summary>
        /// Gives null for an instance that is not a T, where .NET for Android throws.
        /// </summary>
        public static T JavaCast<T>(this Android.Runtime.IJavaObject instance) where T : class => instance as T;
    }
}

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject, Java.Interop.IJavaPeerable
    {
        public Object() { }
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        /// <summary>A handle that JNIEnv turns back into this object.</summary>
        public IntPtr Handle => Android.Runtime.JNIEnv.HandleOf(this);
        public bool IsDisposed { get; private set; }
        public void Dispose() { Dispose(true); IsDisposed = true; }
        protected virtual void Dispose(bool disposing) { }
        /// <summary>
        /// Reference equality only, so String or Integer objects with equal values compare unequal,
        /// unlike .NET for Android, which calls Java's equals.
        /// </summary>
        public virtual bool Equals(Object obj) => ReferenceEquals(this, obj);
        public T JavaCast<T>() where T : class => this as T;
        public static implicit operator Object(string value) => new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(double value) => new Double(value);
        public static explicit operator long(Object o) => ((Long)o).Value;
        public static explicit operator int(Object o) => ((Integer)o).Value;
        public static explicit operator bool(Object o) => ((Boolean)o).Value;
        public static explicit operator double(Object o) => ((Double)o).Value;
        public static explicit operator string(Object o) => o?.ToString();
    }
    public interface ICharSequence : IEnumerable<char> { int Length(); char CharAt(int index); }
    public static class CharSequenceExtensions { public static ICharSequence SubSequenceFormatted(this ICharSequence s, int start, int end) => new String(s.ToString()[start..end]); }
    public sealed class String : Object, ICharSequence
    {
        private readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public int Length() => value.Length;
        public char CharAt(int index) => value[index];
        public override string ToString() => value;
        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => value.GetEnumerator();
    }
    public sealed class Integer : Object { public Integer(int v) { Value = v; } public int Value { get; } public int IntValue() => Value; public static Integer ValueOf(int v) => new(v); public override string ToString() => Value.ToString(); }
    public sealed class Long : Object { public Long(long v) { Value = v; } public long Value { get; } public long LongValue() => Value; public override string ToString() => Value.ToString(); }
    /// <summary>
    /// Invariant .NET format: 1.0 gives "1", where Java gives "1.0".
    /// </summary>
    public sealed class Double : Object { public Double(double v) { Value = v; } public double Value { get; } public double DoubleValue() => Value; public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
    /// <summary>
    /// Without a ToString override, a Boolean prints its type name, not "true" or "false" as in
    /// Java.
    /// </summary>
    public sealed class Boolean : Object { public Boolean(bool v) { Value = v; } public bool Value { get; } public bool BooleanValue() => Value; public static Boolean ValueOf(bool v) => new(v); }
    public class Throwable : System.Exception { public Throwable() { } public Throwable(string message) : base(message) { } public Throwable(string message, Throwable cause) : base(message, cause) { } public static Throwable FromException(System.Exception e) => new Throwable(e.Message); }
    public class Exception : Throwable { public Exception() { } public Exception(string message) : base(message) { } public Exception(string message, Throwable cause) : base(message, cause) { } }
    public class RuntimeException : Exception { public RuntimeException() { } public RuntimeException(string message) : base(message) { } }
    public class IllegalStateException : RuntimeException { public IllegalStateException() { } public IllegalStateException(string message) : base(message) { } }
    public class IllegalArgumentException : RuntimeException { public IllegalArgumentException() { } public IllegalArgumentException(string message) : base(message) { } }
    public class SecurityException : RuntimeException { public SecurityException(string message) : base(message) { } }
    public interface IRunnable { void Run(); }
    public class Runnable : Object, IRunnable { private readonly Action action; public Runnable(Action action) { this.action = action; } public void Run() => action(); }
    public class Thread : Object
    {
        private readonly System.Threading.Thread thread;
        /// <summary>
        /// A background thread does not keep the process alive, unlike a Java thread, which is
        /// non-daemon by default.
        /// </summary>
        public Thread(Action action) { thread = new System.Threading.Thread(() => action()) { IsBackground = true }; }
        public Thread(IRunnable runnable) : this(runnable.Run) { }
        public void Start() => thread.Start();
        public static void Sleep(long milliseconds) => System.Threading.Thread.Sleep((int)milliseconds);
    }
    /// <summary>The process's runtime: commands run on this machine give no output (there is no device log).</summary>
    public class Runtime : Object
    {
        public static Runtime GetRuntime() => new();
        /// <summary>
        /// Runs nothing: the Process has an empty InputStream and WaitFor returns 0, where Java
        /// runs the command.
        /// </summary>
        public Process Exec(string command) => new();
    }
    public class Process : Object { public System.IO.Stream InputStream { get; } = new System.IO.MemoryStream(); public int WaitFor() => 0; }
    public sealed class StringBuilder : Object
    {
        private readonly System.Text.StringBuilder text = new();
        public StringBuilder Append(string s) { text.Append(s); return this; }
        public StringBuilder Append(char c) { text.Append(c); return this; }
        public override string ToString() => text.ToString();
    }
    public static class JavaSystem { public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
    public class Class : Object { public Class(Type type) { Type = type; } public Type Type { get; } public string Name => Type.FullName; public static Class FromType(Type type) => new Class(type); }
}

namespace Java.Util
{
    public class Date : Java.Lang.Object { public Date() { } public Date(long millis) { Time = millis; } public long Time { get; set; } }
    /// <summary>
    /// Default ignores the device locale, and Us prints "en" where Java prints "en_US".
    /// </summary>
    public class Locale : Java.Lang.Object { public Locale(string language) { Language = language; } public string Language { get; } public static Locale Default => new Locale("en"); public static Locale Us => new Locale("en"); public override string ToString() => Language; }
    public class UUID : Java.Lang.Object { private readonly Guid value; private UUID(Guid value) { this.value = value; } public static UUID FromString(string s) => new UUID(Guid.Parse(s)); public static UUID RandomUUID() => new UUID(Guid.NewGuid()); public override string ToString() => value.ToString(); }
    public class Timer : Java.Lang.Object { }
}

namespace Java.Util.Concurrent
{
    public enum TimeUnit { Milliseconds, Seconds, Minutes, Hours, Days }
    /// <summary>
    /// Tasks go to the thread pool and may overlap or run out of order, unlike Java's single-thread
    /// executor; Shutdown rejects nothing afterwards.
    /// </summary>
    public class Executors { public static IExecutorService NewSingleThreadExecutor() => new ExecutorService(); }
    public interface IExecutor { void Execute(Java.Lang.IRunnable command); }
    public interface IExecutorService : IExecutor { void Shutdown(); }
    internal class ExecutorService : Java.Lang.Object, IExecutorService
    {
        public void Execute(Java.Lang.IRunnable command) => System.Threading.Tasks.Task.Run(command.Run);
        public void Shutdown() { }
    }
}

namespace Java.Util.Concurrent.Atomic
{
    public class AtomicBoolean : Java.Lang.Object
    {
        private int value;
        public AtomicBoolean(bool v = false) { value = v ? 1 : 0; }
        public bool Get() => value == 1;
        public void Set(bool v) => value = v ? 1 : 0;
        public bool CompareAndSet(bool expect, bool update) => System.Threading.Interlocked.CompareExchange(ref value, update ? 1 : 0, expect ? 1 : 0) == (expect ? 1 : 0);
        public bool GetAndSet(bool v) => System.Threading.Interlocked.Exchange(ref value, v ? 1 : 0) == 1;
    }
}

namespace Java.IO
{
    public class FileDescriptor : Java.Lang.Object { public FileDescriptor(string path) { Path = path; } public string Path { get; } }
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public File(File parent, string name) { Path = System.IO.Path.Combine(parent.Path, name); }
        public File(string parent, string name) { Path = System.IO.Path.Combine(parent, name); }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path);
        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        public bool Mkdirs() { System.IO.Directory.CreateDirectory(Path); return true; }
        public bool CreateNewFile() { if (System.IO.File.Exists(Path)) return false; System.IO.File.Create(Path).Dispose(); return true; }
        /// <summary>
        /// Returns true even when nothing was deleted, where Java returns false.
        /// </summary>
        public bool Delete() { if (System.IO.File.Exists(Path)) System.IO.File.Delete(Path); return true; }
        public void DeleteOnExit() { var path = Path; System.AppDomain.CurrentDomain.ProcessExit += (_, _) => System.IO.File.Delete(path); }
        public long Length() => System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;
        /// <summary>
        /// Only names the file; Java also creates it empty.
        /// </summary>
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            directory.Mkdirs();
            return new File(System.IO.Path.Combine(directory.Path, prefix + Guid.NewGuid().ToString("N") + suffix));
        }
    }
    public class IOException : Java.Lang.Exception { public IOException() { } public IOException(string message) : base(message) { } }
    public class InputStreamReader : Java.Lang.Object { public InputStreamReader(System.IO.Stream stream) { Reader = new System.IO.StreamReader(stream); } internal System.IO.StreamReader Reader { get; } }
    public class BufferedReader : Java.Lang.Object { private readonly InputStreamReader inner; public BufferedReader(InputStreamReader inner) { this.inner = inner; } public string ReadLine() => inner.Reader.ReadLine(); public void Close() { } }
}

namespace Java.Net
{
    public class URL : Java.Lang.Object { public URL(string spec) { Spec = spec; } public string Spec { get; } }
    public static class URLConnection
    {
        /// <summary>
        /// Closes the stream and gives null, where Java reads its leading bytes to guess a type and
        /// leaves it open.
        /// </summary>
        public static string GuessContentTypeFromStream(System.IO.Stream stream) { using (stream) return null; }
        public static string GuessContentTypeFromName(string name) => null;
    }
    public class SocketTimeoutException : Java.IO.IOException { }
    public class UnknownHostException : Java.IO.IOException { }
    /// <summary>A host's address through this machine's resolver; reachable when it answers a ping in time.</summary>
    public class InetAddress : Java.Lang.Object
    {
        private readonly System.Net.IPAddress address;
        private InetAddress(System.Net.IPAddress address) { this.address = address; }
        public static InetAddress GetByName(string host)
        {
            try { return new InetAddress(System.Net.Dns.GetHostAddresses(host)[0]); }
            catch (System.Net.Sockets.SocketException) { throw new UnknownHostException(); }
        }
        public bool IsReachable(int timeout)
        {
            try { using var ping = new System.Net.NetworkInformation.Ping(); return ping.Send(address, timeout).Status == System.Net.NetworkInformation.IPStatus.Success; }
            catch (System.Net.NetworkInformation.PingException) { return false; }
        }
    }
    public class ConnectException : Java.IO.IOException { }
}

namespace Java.Security.Cert
{
    public class CertificateException : Java.Lang.Exception { }
}
