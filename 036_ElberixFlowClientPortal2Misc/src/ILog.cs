/*
 * Logging sink that takes plain message strings at four severity levels, with no exception
 * parameter.
 */
namespace Elberix.Flow.Client.Portal2.Misc
{
    public interface ILog
    {
        public void Information(string message);
        public void Warning(string message);
        public void Debug(string message);
        public void Error(string message);
    }
}
