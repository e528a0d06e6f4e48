/*
 * Lets a caller switch off a type's contract converter for one lookup; contracts are rebuilt on
 * every request so each switch is honoured.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ElbeRix.BcJsonSerialization
{
	public class BcContractResolver : DefaultContractResolver
	{
		private readonly List<Type> types = new List<Type>();

		public void BlockConverterForType(Type type)
		{
			this.types.Add(type);
		}

		protected override JsonConverter ResolveContractConverter(Type objectType)
		{
			if (!this.types.Contains(objectType))
			{
				return base.ResolveContractConverter(objectType);
			}
			// One removal clears every copy of the type, so the block lasts one lookup.
			types.RemoveAll(t => t == objectType);
			return null;
		}

        public override JsonContract ResolveContract(Type type)
		{
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            return CreateContract(type);
		}
	}
}
