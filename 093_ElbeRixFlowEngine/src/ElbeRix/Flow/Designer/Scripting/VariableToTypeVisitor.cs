/*
 * Converts workflow variables back into script types, the reverse of TypeToVariableVisitor. A
 * variable calls back into the matching Visit method, and nested variables recurse through ToType
 * with this same instance. Wherever a variable carries a nullable flag, the converted type is
 * wrapped in Nullable with Nullness.Nullable.
 */
using System.Collections.Generic;
using System.Linq;
using Engine.Scripting2;
using Engine.Scripting2.Typing;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Scripting {
    internal class VariableToTypeVisitor : IWorkflowVariableVisitor<Tau> {
        /// <summary>
        /// Shared instance built over empty type-constructor and module environments.
        /// </summary>
        public static VariableToTypeVisitor Default { get; } = new VariableToTypeVisitor(EmptyEnvironment<TypeConstructor>.Instance, EmptyEnvironment<ITypeContainer>.Instance);
        public VariableToTypeVisitor(IEnvironment<TypeConstructor> universe, IEnvironment<ITypeContainer> modules) {
            Universe = universe;
            Modules = modules;
        }

        public IEnvironment<TypeConstructor> Universe { get; }
        public IEnvironment<ITypeContainer> Modules { get; }

        #region Implementation of IWorkflowVariableVisitor<out Tau>

        public Tau VisitNull() {
            return Tau.Null;
        }

        public Tau VisitRecord(IComplexContents contents, bool nullable) {
            var rt = ToRecord(contents);
            return nullable
                ? Tau.Nullable(rt, Nullness.Nullable)
                : rt;
        }

        public Tau VisitSequence(WorkflowVariable inner, bool nullable) {
            var seq = Tau.Sequence(inner.ToType(this));
            return nullable
                ? Tau.Nullable(seq, Nullness.Nullable)
                : seq;
        }

        public Tau VisitSimple(SimpleType type, bool nullable, string knownValueOrNull) {
            var simple = ToType(type, knownValueOrNull);
            return nullable 
                ? Tau.Nullable(simple, Nullness.Nullable) 
                : simple;
        }
        /// <summary>
        /// Known text and boolean values become literal types; for example, Boolean with "True"
        /// gives BooleanLiteral(true). bool.Parse throws on any text other than a boolean word.
        /// Unrecognised simple types fall through to UnknownPrimitive.
        /// </summary>
        private Tau ToType(SimpleType type, string knownValueOrNull) {
            switch (type) {
                case SimpleType.Text:
                    if (knownValueOrNull != null)
                        return Tau.TextLiteral(knownValueOrNull);
                    else
                        return Tau.Text;
                case SimpleType.Number:
                    return Tau.Number;
                case SimpleType.Datetime:
                    return Tau.DateTime;
                case SimpleType.Binary:
                    return Tau.Binary;
                case SimpleType.Boolean:
                    if (knownValueOrNull != null)
                        return Tau.BooleanLiteral(bool.Parse(knownValueOrNull));
                    else
                        return Tau.Boolean;

                case SimpleType.Unknown:
                    return Tau.UnknownPrimitive;
            }
            return Tau.UnknownPrimitive;
        }

        /// <summary>
        /// A table converts to a sequence of records, the inverse of TypeToVariableVisitor turning
        /// record sequences into tables.
        /// </summary>
        public Tau VisitTable(IComplexContents contents, bool nullable) {
            var seq = Tau.Sequence(ToRecord(contents));
            return nullable
                ? Tau.Nullable(seq, Nullness.Nullable)
                : seq;
        }

        /// <summary>
        /// The flag picks Any or Unknown, matching how VisitAny and VisitUnknown set it on the way
        /// in.
        /// </summary>
        public Tau VisitUntyped(bool any) {
            return any
                ? Tau.Any
                : Tau.Unknown;
        }
        private Tau ToRecord(IComplexContents contents) {
            // Each member is converted recursively and keyed by its member name.
            return Tau.Record(contents.Members.ToDictionary(p => p.Key, p => p.Value.ToType(this)), false);
        }

        public Tau VisitVoid() {
            return Tau.Nothing;
        }

        public Tau VisitUnion(IReadOnlyCollection<WorkflowVariable> cases, bool nullable) {
            var tu = Tau.Union(cases.Select(c => c.ToType(this)).ToArray());
            return nullable
                ? Tau.Nullable(tu, Nullness.Nullable)
                : tu;
        }
        #endregion
    }
}
