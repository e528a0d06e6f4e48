/*
 * Packing container for a user step souvenir: its text plus a string-to-string dictionary of
 * blurbs.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Packed
{
    public class PackedUserStepSouvenir : PackingContainer
    {
        public PackedString Text { get; set; }

        public PackedObject<Dictionary<string, string>> Blurbs { get; set; }
    }
}
