/*
 * Exposes a sequence of Type objects through KnownTypes.
 */
namespace Elberix.Connector.Service.Core
{
    public interface IKnownTypeRepository
    {
        IEnumerable<Type> KnownTypes { get; }
    }
}
