/*
 * Maps a resource string to a ResolvedIcon.
 */
using System;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Shared.Graphics
{
    public interface IIconResolver
    {
        ResolvedIcon Resolve(String resource);
    }
}
