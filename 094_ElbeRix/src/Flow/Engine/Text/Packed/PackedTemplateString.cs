/*
 * Serialized container that holds a template string's value as a packed string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Text.Packed
{
	public class PackedTemplateString : PackingContainer
	{
		private PackedString value;

		public PackedString Value
		{
			get { return value; }
			set { this.value = value; }
		}
	}
}
