/*
 * Lets a type turn itself into a PackingContainer, given a PackingContext.
 */
namespace ElbeRix.Framework.Serialization {
	public interface ICanBePacked {
		PackingContainer Pack(PackingContext packingContext);
	}
}
