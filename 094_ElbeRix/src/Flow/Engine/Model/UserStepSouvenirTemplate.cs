/*
 * Holds a localized text template and a fixed list of blurb templates, and resolves them into a
 * souvenir for one trinket space and language code. CreateSouvenir resolves the text and each
 * blurb's title and value against the same trinkets and language. Pack writes Text and Blurbs into
 * a packed container, and the second constructor reads those same two fields back, so the two must
 * stay in step.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class UserStepSouvenirTemplate : ICanBePacked
    {
        private UserStepSouvenirBlurbTemplate[] blurbs;

        public UserStepSouvenirTemplate(LocalizedTemplateString text, IEnumerable<UserStepSouvenirBlurbTemplate> blurbs)
        {
            Text = text;
            // Snapshots the sequence into an array, so later changes to the caller's collection
            // don't alter this template.
            this.blurbs = blurbs.ToArray();
        }

        public UserStepSouvenir CreateSouvenir(ITrinketSpace trinkets, string languageCode)
        {
            // Resolved blurb titles become dictionary keys, so two blurbs whose titles resolve to
            // the same string make ToDictionary throw.
            return new UserStepSouvenir (
                Text.ResolveToString(trinkets, languageCode),
                Blurbs.ToDictionary (b => b.Title.ResolveToString (trinkets, languageCode), b => b.Value.ResolveToString (trinkets, languageCode)));
        }

        public LocalizedTemplateString Text { get; private set; }

        public IEnumerable<UserStepSouvenirBlurbTemplate> Blurbs
        {
            get { return blurbs; }
        }

        public PackingContainer Pack(PackingContext context)
        {
            return new PackedUserStepSouvenirTemplate
            {
                Text = Packer.Pack(Text, context),
                Blurbs = Packer.PackMany(Blurbs.Cast<ICanBePacked>(), context)
            };
        }

        public UserStepSouvenirTemplate(PackedUserStepSouvenirTemplate packed, PackingContext context)
        {
            Text = Unpacker.Unpack<LocalizedTemplateString>(packed.Text, context);
            blurbs = Unpacker.UnpackMany<UserStepSouvenirBlurbTemplate>(packed.Blurbs, context).ToArray();
        }
    }
}
