using System.Collections.Generic;
using Android.Graphics;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature.Fullscreen.Pad
{
    /// <summary>
    /// The strokes drawn on the signature pad, kept while the app runs so that a pad recreated
    /// (e.g. on rotation) shows them again.
    /// </summary>
    public class SignatureMemoryCache
    {
        public List<List<PointF>> Strokes { get; } = new();

        public void Clear() => Strokes.Clear();
    }
}
