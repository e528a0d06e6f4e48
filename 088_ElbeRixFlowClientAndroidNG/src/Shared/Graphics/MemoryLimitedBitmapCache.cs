using Android.Graphics;
using AndroidX.Collection;
using Java.Lang;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Graphics;

/// <summary>
/// LRU cache measured in kilobytes, so the size passed in is a KB budget.
/// </summary>
public class MemoryLimitedBitmapCache : LruCache
{
    public MemoryLimitedBitmapCache(int size)
        : base(size)
    {
    }

    /// <summary>
    /// Reads Bitmap.getByteCount through JNI; the value must be a bitmap. Example: 4,194,304 bytes
    /// counts as 4096.
    /// </summary>
    protected override int SizeOf(Object key, Object value)
    {
        const string name = "getByteCount";
        var classref = global::Android.Runtime.JNIEnv.FindClass("android/graphics/Bitmap");

        var getByteCount = global::Android.Runtime.JNIEnv.GetMethodID(classref, name, "()I");
        return global::Android.Runtime.JNIEnv.CallIntMethod(value.Handle, getByteCount) / 1024;
    }
}
