/*
 * LRU cache that weighs each value by its bitmap's byte count in KiB, read through JNI
 * getByteCount, so the size limit is a KiB budget; for example, a 4,194,304-byte bitmap counts as
 * 4096.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V4.Util;

public class MemoryLimitedLruCache : LruCache
{
    public MemoryLimitedLruCache(int size) : base(size)
    {
    }

    protected override int SizeOf(Java.Lang.Object key, Java.Lang.Object value)
    {
        IntPtr valueClass = JNIEnv.FindClass("android/graphics/Bitmap");
        IntPtr getByteCountMethod = JNIEnv.GetMethodID(valueClass, "getByteCount", "()I");
        int byteCount = JNIEnv.CallIntMethod(value.Handle, getByteCountMethod);
        JNIEnv.DeleteGlobalRef(valueClass);
        return byteCount / 1024;
    }
}
