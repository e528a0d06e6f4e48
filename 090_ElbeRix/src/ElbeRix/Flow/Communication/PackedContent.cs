/*
 * Holds data as a string; the generic subclass adds only a type parameter and a Create factory,
 * and nothing here unpacks the data.
 */
using ElbeRix.Flow.Communication.Failures;

namespace ElbeRix.Flow.Communication
{
	public class PackedContent
	{
		public PackedContent(string data)
		{
			Data = data;
		}

		public PackedContent()
		{
		}

		public string Data { get; set; }
	}

	public class PackedContent<TUnpacked> : PackedContent where TUnpacked : class
	{
		public static PackedContent<TUnpacked> Create(string data)
		{
			return new PackedContent<TUnpacked> { Data = data };
		}
	}
}
