/*
 * Trinket for an empty record. It becomes a RecordVariable with no members, reports Record as its
 * type, has null as its native value and matches no variable. Code gets the shared object through
 * Instance, but the packed-form constructor makes new objects too. That is why equality, ordering
 * and hashing depend on the type alone and not on reference identity.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using Wv = ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable;

namespace ElbeRix.Flow.Engine.Runtime.Data {
    public sealed class NilRecordTrinket : Trinket, ICanBePacked {
        private static readonly NilRecordTrinket _instance = new NilRecordTrinket();

        public static NilRecordTrinket Instance
        {
            get { return _instance; }
        }

        private NilRecordTrinket() {
        }

        public override ValueTask<WorkflowVariable> ToVariable(string name) {
            return new ValueTask<Wv>(new RecordVariable(name, Enumerable.Empty<Wv>()));
        }

        public override Wv.VariableType VariableType
        {
            get { return Wv.VariableType.Record; }
        }

        public override bool QuacksLike(WorkflowVariable variable) {
            return false;
        }

        public override bool Equals(object obj) {
            return obj is NilRecordTrinket;
        }

        public override object ToNativeType() {
            return null;
        }

        public override int CompareTo(object obj) {
            // Two nil records rank equal, and any other comparison is left to the base class.
            if (obj is NilRecordTrinket) {
                return 0;
            }
            return base.CompareTo(obj);
        }

        public override int GetHashCode() {
            // This constant hash agrees with Equals, which treats every NilRecordTrinket as equal.
            return 0.GetHashCode();
        }

        public PackingContainer Pack(PackingContext packingContext) {
            // The packed form carries no data, and the constructor below ignores it when
            // unpacking.
            return new PackedNilTrinket();
        }

        public override T Accept<T>(ITrinketVisitor<T> visitor) {
            return visitor.Visit(this);
        }

        public NilRecordTrinket(PackedNilTrinket packed, PackingContext context) {
        }
    }
}
