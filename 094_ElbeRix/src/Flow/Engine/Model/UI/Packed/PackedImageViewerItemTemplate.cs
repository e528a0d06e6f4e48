/*
 * Holds the packed settings of an image viewer item: one URI container, stored unchanged.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	public class PackedImageViewerItemTemplate : PackingContainer<PackedInteractionItemTemplate>
	{
	    private PackingContainer uri;

        public PackingContainer URI
		{
		    get => uri;
		    set => uri = value;
		}
	}
}
