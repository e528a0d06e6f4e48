using ElbeRix.Framework.Diagnostic.Contexts;

namespace ElbeRix.Framework.Diagnostic.Log
{
    /// <summary>
    /// An interface defining methods for logging diagnostics to a dedicated storage.
    /// </summary>
    public interface INcDedicatedStorageLogger
    {
        /// <summary>
        /// Should append the <see cref="contents"/> to a dedicated storage defined in the <see cref="dedicatedStorageContext"/>,
        /// as defined in the method: <see cref="IDedicatedStorageContext.GetDedicatedStorageName"/>.
        /// </summary>
        /// <param name="dedicatedStorageContext"></param>
        /// <param name="contents"></param>
        void Log(IDedicatedStorageContext dedicatedStorageContext, string contents);
    }
}
