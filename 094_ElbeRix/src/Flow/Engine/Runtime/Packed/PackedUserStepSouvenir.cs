/*
 * The serializable form of a user step souvenir: its text and a string-to-string map of blurbs.
 */
using System.Collections.Generic;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Packed
{
    public class PackedUserStepSouvenir : PackingContainer
    {
        public PackedString Text { get; set; }
        public PackedObject<Dictionary<string, string>> Blurbs { get; set; }
    }
}
