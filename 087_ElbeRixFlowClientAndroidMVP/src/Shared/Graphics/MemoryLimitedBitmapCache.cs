/*
 * An LRU cache whose capacity is measured in kilobytes of bitmap memory, not in entry count, so
 * the constructor size is a KB budget.
 */
using AndroidX.Collection;
using Java.Lang;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Graphics
{
    public class MemoryLimitedBitmapCache : LruCache
    {
        /// <summary>
        /// The JNI handles for Bitmap and getByteCount are looked up once per process and reused
        /// for every size query.
        /// </summary>
        private static readonly global::System.IntPtr bitmapClass = global::Android.Runtime.JNIEnv.FindClass("android/graphics/Bitmap");
        private static readonly global::System.IntPtr getByteCountMethod = global::Android.Runtime.JNIEnv.GetMethodID(bitmapClass, "getByteCount", "()I");

        public MemoryLimitedBitmapCache(int size) : base(size)
        {
        }

        protected override int SizeOf(Object key, Object value)
        {

            // Calls getByteCount on the cached value. A 2048-byte bitmap counts as 2, and anything
            // under 1024 bytes counts as 0.
            var byteCount = global::Android.Runtime.JNIEnv.CallIntMethod(value.Handle, getByteCountMethod);
            return byteCount / 1024;
        }
    }
}
