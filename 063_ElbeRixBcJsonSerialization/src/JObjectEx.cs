/*
 * Reads the Bc metadata fields from a parsed JSON object and can mark an object for a replacement
 * type.
 */
using System;
using Newtonsoft.Json.Linq;

namespace ElbeRix.BcJsonSerialization
{
	public static class JObjectEx
	{
		public const string VERSION = "BcVersion";
		public const string TYPE_FULL_NAME = "BcTypeFullName";
		public const string ASSEMBLY_NAME = "BcAssemblyName";

		/// <summary>
		/// True only when both the version and the type name match.
		/// </summary>
		public static bool BcEqual(this JObject jObject, int version, string typeFullName)
		{
			return jObject.BcVersion() == version && jObject.BcType() == typeFullName;
		}

		public static int BcVersion(this JObject jObject)
		{
			// A missing field counts as version 1.
			if (jObject[VERSION] == null)
			{
				return 1;
			}
			return (int)jObject[VERSION];
		}

		public static string BcType(this JObject jObject)
		{
			return (string)jObject[TYPE_FULL_NAME];
		}

		public static string BcAssembly(this JObject jObject)
		{
			return (string)jObject[ASSEMBLY_NAME];
		}

		public static void TranslateBcType(this JObject jObject, string bcType, Type translatedType)
		{
			if (jObject.BcType() != bcType)
			{
				return;
			}
			string type = $"{translatedType.FullName}, {translatedType.Assembly.GetName()}";
			// Json.NET looks for $type at the start of an object, so it is added first.
			jObject.AddFirst(new JProperty("$type", type));
		}
	}
}
