/*
 * Each read of Instance builds a new serializer with its own resolver, so blocked types are never
 * shared.
 */
using Newtonsoft.Json;

namespace ElbeRix.BcJsonSerialization
{
	public static class BcSerializer
	{
		public static JsonSerializer Instance
		{
			get
			{
				return new JsonSerializer
				{
                    TypeNameHandling = TypeNameHandling.Auto,
                    ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
					ContractResolver = new BcContractResolver()
				};
			}
		}
	}
}
