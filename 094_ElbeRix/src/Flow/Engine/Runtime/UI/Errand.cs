/*
 * Base for the entries an OutputSubTask lists: display text, blurbs, an optional result record and
 * the owning subtask. Blurbs are copied into a list whenever they are set. The owner is not
 * packed; on unpacking it is taken from the packing context.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public abstract class Errand
    {
		#region Private Fields

		private string text;
		private List<SubworkflowErrandBlurb> blurbs;
		private OutputSubTask parentSubTask;
		private RecordTrinket resultOrNull;

		#endregion

		#region Constructors

		/// <summary>
		/// blurbs is enumerated once here, and a null sequence makes ToList throw; result may be
		/// null.
		/// </summary>
		public Errand(string text, RecordTrinket result, IEnumerable<SubworkflowErrandBlurb> blurbs, OutputSubTask parentSubTask)
		{
			this.Text = text;
			this.blurbs = blurbs.ToList();
			this.ResultOrNull = result;
			this.parentSubTask = parentSubTask;
		}

		#endregion

		#region Public Properties

		public string Text
		{
            get { return this.text; }
            private set { this.text = value; }
		}
		
		public IEnumerable<SubworkflowErrandBlurb> Blurbs
		{
			get { return blurbs; }
		}

		public OutputSubTask ParentSubTask
		{
			get { return parentSubTask; }
		}

		public RecordTrinket ResultOrNull
		{
			get { return this.resultOrNull; }
			private set { this.resultOrNull = value; }
		}
		
		/// <summary>
		/// False until a non-null result has been set; SetResult(null) makes it false again.
		/// </summary>
		public bool HasResult
		{
			get { return this.resultOrNull != null; }
		}

		#endregion

		public void SetResult(RecordTrinket trinket)
		{
			this.ResultOrNull = trinket;
		}

		/// <summary>
		/// Copying with ToList evaluates a lazy sequence once, so later reads return fixed values.
		/// </summary>
		public void SetBlurbs(IEnumerable<SubworkflowErrandBlurb> blurbs)
		{
			this.blurbs = blurbs.ToList();
		}

		#region Serialization

		/// <summary>
		/// Packs only the text, blurbs and result; derived types wrap this as their parent.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext)
		{
			var packed = new PackedErrand
						 {
							 Text = (PackedString)this.Text,
							 Blurbs = Packer.PackMany(this.Blurbs.Cast<ICanBePacked>(), packingContext),
							 ResultOrNull = packingContext.Pack(this.ResultOrNull),
						 };
			return packed;
		}

		public Errand(PackedErrand packed, PackingContext packingContext)
		{
			this.Text = packed.Text;
			this.blurbs = Unpacker.UnpackMany<SubworkflowErrandBlurb>(packed.Blurbs, packingContext).ToList();
			this.ResultOrNull = packingContext.Unpack<RecordTrinket>(packed.ResultOrNull);
			// The owner is read from the packing context, not from the packed data.
			this.parentSubTask = packingContext.Peek<OutputSubTask>();
		}
		#endregion

	}
}
