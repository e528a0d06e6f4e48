/*
 * Creates a PackingContext, the argument type that ICanBePacked.Pack takes.
 */
namespace ElbeRix.Framework.Serialization {
	public interface IPackingKit {
		PackingContext CreatePackingContext();
	}
}
