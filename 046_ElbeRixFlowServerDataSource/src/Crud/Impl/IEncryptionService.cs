/*
 * Declares a single operation that maps a string to an encrypted string.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud.Impl
{
    public interface IEncryptionService
    {
        string Encrypt(string value);
    }
}
