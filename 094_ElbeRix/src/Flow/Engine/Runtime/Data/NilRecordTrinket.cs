/*
 * A shared record trinket that stands for "no record". It becomes a record variable with no
 * members, reports the Record type, matches no variable and has no native value. Packing writes an
 * empty PackedNilTrinket.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data {
    public class NilRecordTrinket : Trinket, ICanBePacked {
        private static NilRecordTrinket instance = new NilRecordTrinket();

        public static NilRecordTrinket Instance {
            get { return NilRecordTrinket.instance; }
        }

        /// <summary>
        /// Protected, so outside code reaches the shared value through Instance.
        /// </summary>
        protected NilRecordTrinket() {}

        public override WorkflowVariable ToVariable(string name) {
            return new RecordVariable(name, Enumerable.Empty<WorkflowVariable>());
        }

        public override WorkflowVariable.VariableType VariableType {
            get { return WorkflowVariable.VariableType.Record; }
        }

        public override bool QuacksLike(WorkflowVariable variable) {
            return false;
        }

        public override object ToNativeType() {
            return null;
        }

        /// <summary>
        /// Any two nil records compare equal, and every other object goes to the base comparison.
        /// </summary>
        public override int CompareTo(Object obj) {
            if (obj is NilRecordTrinket) return 0;
            return base.CompareTo(obj);
        }

        public PackingContainer Pack(PackingContext packingContext) {
            return new PackedNilTrinket();
        }

        /// <summary>
        /// Unpacking builds a new object rather than returning Instance, so a reference check
        /// against Instance fails for an unpacked value.
        /// </summary>
        public NilRecordTrinket(PackedNilTrinket packed, PackingContext context) {}
    }
}
