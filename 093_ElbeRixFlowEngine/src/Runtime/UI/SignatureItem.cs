/*
 * A signature input whose value is a file reference, with a prompt set at construction. It counts
 * as answered once a value exists or when the item is hidden, and only then is output available.
 * With no value, the output is a file-shaped record with filename "empty" and empty data, so the
 * output is a record in both cases. Otherwise the file reference converts itself to a trinket.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class SignatureItem : InputInteractionItem, ICanBePacked, ITypeConvertable
    {
        public new SignatureItemTemplate Template
        { get { return (SignatureItemTemplate)base.Template; } }

        public override Task MergeFrom(InteractionItem predecessor)
        {
            // Every strategy other than DiscardChanges carries the predecessor's signature over;
            // DiscardChanges leaves Value as this item was built or restored with it.
            if (predecessor is SignatureItem predecessorSignature)
                if (Template.ReloadMergeStrategy != ReloadMergeStrategy.DiscardChanges)
                    Value = predecessorSignature.Value;
            
            return Task.CompletedTask;
        }
        public string Prompt { get; }

        public FileReference Value { get; set; }

        public override bool IsOutputAcceptable
        {
            get
            {
                return Value != null || Hidden;
            }
        }

        public override bool IsOutputAvailable
        {
            // Unlike the base default of true, output is unavailable until a signature exists,
            // unless the item is hidden.
            get { return IsOutputAcceptable; }
        }

        protected override Task<Trinket> ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            if (Value == null)
                return Task.FromResult<Trinket>(new RecordTrinketBuilder()
                                .With(RecordVariable.FileRecordFilenameMember, "empty")
                                .With(RecordVariable.FileRecordDataMember, StringTrinket.Empty)
                            .ToTrinket());
            return Task.FromResult<Trinket>(Value.ToTrinket());
        }

        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            return AsyncEnumerable.Empty<Treasure>();
        }


        public PackingContainer Pack(PackingContext packingContext)
        {
            // The file reference goes through packingContext.Pack and comes back through
            // Unpack<FileReference> in the packed constructor.
            return new PackedSignatureItem
            {
               Value = packingContext.Pack(Value),
               Prompt = Prompt,
            }.WithParent(base.Pack(packingContext));
        }

        public SignatureItem(PackedSignatureItem packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            Value = packingContext.Unpack<FileReference>(packed.Value);
            Prompt = packed.Prompt;
        }

        internal SignatureItem(Runtime.UI.TypeConverters.Containers.SignatureItemContainer container,PackingContext context) : base(container.Parent,context)
        {
            Value = container.Value;
            Prompt = container.Prompt;
        }

        public SignatureItem(SignatureItemTemplate template, string prompt, bool hidden, IInteractionItemHabitat habitat)
            : base(template, hidden,habitat)
        {
            // Value is not set here, so a newly built item starts with none until input or
            // MergeFrom supplies it.
            Prompt = prompt;
        }
    }
}
