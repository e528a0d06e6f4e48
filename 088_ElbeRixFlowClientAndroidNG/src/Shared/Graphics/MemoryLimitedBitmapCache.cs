/*
 * An LRU cache that weighs each entry by its bitmap's byte count in whole kilobytes, so the size
 * passed to the constructor is a budget in kilobytes.
 */
using Android.Graphics;
using AndroidX.Collection;
using Java.Lang;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Graphics;

public class MemoryLimitedBitmapCache : LruCache
{
    // Looked up once: each FindClass makes a JNI global reference.
    private static readonly global::System.IntPtr BitmapClass = global::Android.Runtime.JNIEnv.FindClass("android/graphics/Bitmap");
    private static readonly global::System.IntPtr GetByteCount = global::Android.Runtime.JNIEnv.GetMethodID(BitmapClass, "getByteCount", "()I");

    public MemoryLimitedBitmapCache(int size)
        : base(size)
    {
    }

    protected override int SizeOf(Object key, Object value)
    {
        // Calls Bitmap.getByteCount through JNI, so every value must be a Java Bitmap. The integer
        // division rounds down: a 2,500-byte bitmap weighs 2, and one under 1,024 bytes weighs 0.
        return global::Android.Runtime.JNIEnv.CallIntMethod(value.Handle, GetByteCount) / 1024;
    }
}
