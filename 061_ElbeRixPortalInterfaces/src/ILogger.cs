/*
 * Defines a minimal logger whose one member records an error message.
 */
namespace ElbeRix.Portal.Interfaces
{
    public interface ILogger
    {
        void Error(string message);
    }
}
