/*
 * Holds a step's text and a string-keyed map of blurbs, and converts to and from a
 * PackedUserStepSouvenir: Pack copies both values into a new container, and the second constructor
 * rebuilds a souvenir from one.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class UserStepSouvenir : ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// The caller's dictionary is stored by reference, so later changes to it show through
        /// Blurbs.
        /// </summary>
        public UserStepSouvenir(string text, IDictionary<string, string> blurbs)
        {
            this.Text = text;
            this.Blurbs = blurbs;
        }

        public string Text { get; private set; }
        public IDictionary<string, string> Blurbs { get; private set; }

        #region ICanBePacked Members

        public PackingContainer Pack(PackingContext packingContext)
        {
            // ToDictionary copies the pairs into a new dictionary and throws if Blurbs is null.
            return new PackedUserStepSouvenir
            {
                Text = this.Text,
                Blurbs = Blurbs.ToDictionary(p => p.Key, p => p.Value),
            };
        }

        public UserStepSouvenir(PackedUserStepSouvenir packed, PackingContext context)
        {
            this.Text = packed.Text;
            // Restoring builds a new dictionary, so the souvenir never shares the packed
            // container's instance.
            this.Blurbs = packed.Blurbs.Thing.ToDictionary(p => p.Key, p => p.Value);
        }

        #endregion
    }
}
