/*
 * Stores Guids in a Bundle as their string form and reads them back, either strictly or as an
 * optional value.
 */
using Android.OS;
using ElbeRix.Framework.Util;
using System;

namespace ElbeRix.Flow.Client.Android.NG {
	public static class BundleExtensions {
		public static void PutGuid(this Bundle bundle, string key, Guid value) =>
			bundle.PutString(key, value.ToString());

		public static Guid GetGuid(this Bundle bundle, string key) =>
			Guid.Parse(bundle.GetString(key));

		public static IMaybe<Guid> TryGetGuid(this Bundle bundle, string key) {
			// A missing key or malformed string makes TryParse fail, giving no value instead of
			// the exception GetGuid throws.
			if (Guid.TryParse(bundle.GetString(key), out var result))
				return MaybeExtensions.ToSome(result);
			return Actually.No<Guid>();
		}
	}
}
