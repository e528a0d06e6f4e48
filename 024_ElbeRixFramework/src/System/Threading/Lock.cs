#if NETFRAMEWORK
namespace System.Threading;

/// <summary>
/// net48 stand-in for the Lock of .NET 9 and later, which Debouncer holds: a Monitor on this object.
/// </summary>
internal sealed class Lock
{
    public Scope EnterScope()
    {
        Monitor.Enter(this);
        return new Scope(this);
    }

    public ref struct Scope
    {
        private readonly Lock _owner;

        internal Scope(Lock owner) => _owner = owner;

        public void Dispose() => Monitor.Exit(_owner);
    }
}
#endif
