using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>
    /// A child item for a SubworkflowErrand that represents
    /// an errand that should be completed by the user.
    /// </summary>
    public abstract class Errand
    {
        List<SubworkflowErrandBlurb> blurbs;

        /// <summary>
        /// Constructs the Errand
        /// </summary>
        /// <param name="text"></param>
        /// <param name="result">the resulting data of the errand</param>
        /// <param name="blurbs">the blurbs that should be shown to the user</param>
        /// <param name="parentSubTask">a reference to the subtask this belongs to</param>
        protected Errand(string text, RecordTrinket result, IEnumerable<SubworkflowErrandBlurb> blurbs, OutputSubTask parentSubTask)
        {
            Text = text;
            // The blurbs are copied into a new list, so later changes to the caller's sequence do
            // not affect the errand; a null sequence throws here.
            this.blurbs = blurbs.ToList();
            ResultOrNull = result;
            ParentSubTask = parentSubTask;
        }

        /// <summary>
        /// The text describing the errand
        /// </summary>
        public string Text { get; private set; }
        /// <summary>
        /// The blurbs that are show to the user
        /// </summary>
        public IReadOnlyList<SubworkflowErrandBlurb> Blurbs => blurbs;
        /// <summary>
        /// A reference to the subtask this errand belongs to
        /// </summary>
        public OutputSubTask ParentSubTask { get; }

        /// <summary>
        /// the resulting data of the errand
        /// </summary>
        public RecordTrinket ResultOrNull { get; private set; }

        /// <summary>
        /// Whether or not the errand has a result
        /// </summary>
        public bool HasResult => ResultOrNull != null;

        /// <summary>
        /// Sets the result of the errand
        /// </summary>
        /// <param name="trinket"></param>
        public void SetResult(RecordTrinket trinket)
        {
            // Passing null clears the result, and HasResult becomes false again.
            ResultOrNull = trinket;
        }

        /// <summary>
        /// Sets the errand blurbs
        /// </summary>
        /// <param name="errandBlurbs"></param>
        public void SetBlurbs(IEnumerable<SubworkflowErrandBlurb> errandBlurbs)
        {
            blurbs = errandBlurbs.ToList();
        }

        /// <summary>
        /// Packs the errand
        /// </summary>
        /// <param name="packingContext"></param>
        /// <returns></returns>
        public PackingContainer Pack(PackingContext packingContext)
        {
            // ParentSubTask is not packed; the unpacking constructors take it from the subtask on
            // top of the packing context stack.
            return new PackedErrand()
            {
                Text = Text,
                Blurbs = Packer.PackMany(Blurbs.Cast<ICanBePacked>(), packingContext),
                ResultOrNull = packingContext.Pack(ResultOrNull)
            };
        }

        /// <summary>
        /// Used for unpacking derived types. Do not use for custom unpacking
        /// </summary>
        /// <param name="packed"></param>
        /// <param name="packingContext"></param>
        protected Errand(PackedErrand packed,PackingContext packingContext)
        {
            this.Text = packed.Text;
            blurbs = packed.Blurbs.UnpackMany<SubworkflowErrandBlurb>(packingContext).ToList();
            ResultOrNull = packingContext.Unpack<RecordTrinket>(packed.ResultOrNull);
            // This relies on the enclosing OutputSubTask having been pushed onto the packing
            // context before its errands are unpacked.
            ParentSubTask = packingContext.Peek<OutputSubTask>();
        }
        /// <summary>
        /// Errand Proxy
        /// </summary>
        protected Errand(Runtime.UI.TypeConverters.Containers.ErrandContainer container,PackingContext context)
        {
            this.Text = container.Text;
            blurbs = container.Blurbs.ToList();
            ResultOrNull = container.ResultOrNull;
            // As with unpacking, the parent subtask comes from the context stack, not from the
            // container.
            ParentSubTask = context.Peek<OutputSubTask>();
        }
    }
}
