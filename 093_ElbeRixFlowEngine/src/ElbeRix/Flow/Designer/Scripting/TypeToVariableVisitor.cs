/*
 * Maps each script type form onto a workflow variable model, and recurses into nested types by
 * passing itself back into the inner types' Accept. Variables are built here with a placeholder
 * name, and the caller renames them: either record building below or the ToVariable extension. The
 * context argument is never read. Because the visitor keeps no fields, one shared instance serves
 * every call.
 */
using System;
using System.Linq;
using Engine.Scripting2;
using Engine.Scripting2.Typing;
using Engine.Scripting2.Typing.Types;
using ElbeRix.Flow.Engine.Model.Variables;
using IComplexContents = Engine.Scripting2.Typing.Types.IComplexContents;

namespace ElbeRix.Flow.Designer.Scripting {
    public class TypeToVariableVisitor : ITypeVisitor<Unit, WorkflowVariable> {
        /// <summary>
        /// Placeholder name for variables built here; CloneAndRename at the caller replaces it with
        /// the real name.
        /// </summary>
        private const string _defaultName = "_";

        /// <summary>
        /// Private so the single Instance is reused; with no state there is nothing to configure
        /// per call.
        /// </summary>
        private TypeToVariableVisitor() { }

        public static TypeToVariableVisitor Instance { get; } = new TypeToVariableVisitor();

        #region Implementation of ITypeVisitor<in Unit,out WorkflowVariable>

        public WorkflowVariable VisitAny(Unit context) {
            return new UntypedVariable(_defaultName, any: true);
        }

        public WorkflowVariable VisitUnknown(Unit context) {
            return new UntypedVariable(_defaultName, any: false);
        }

        public WorkflowVariable VisitBinary(Unit context) {
            return SimpleVariable.Binary(_defaultName);
        }

        public WorkflowVariable VisitBoolean(Unit context) {
            return SimpleVariable.Boolean(_defaultName);
        }

        public WorkflowVariable VisitDate(Unit context) {
            return SimpleVariable.DateTime(_defaultName);
        }

        public WorkflowVariable VisitNull(Unit context) {
            return new NullVariable(_defaultName);
        }

        public WorkflowVariable VisitNullable(Unit context, Tau inner, Nullness nullness) {
            // A never-null type maps to the inner variable unchanged and an always-null type
            // collapses to a null variable. Any other nullness converts the inner type and then
            // marks the result nullable.
            switch (nullness) {
                case Nullness.Never:
                    return inner.Accept(this, context);
                case Nullness.Always:
                    return new NullVariable(_defaultName);
            }

            var v = inner.Accept(this, context);
            return v.MakeNullable();
        }

        public WorkflowVariable VisitNumber(Unit context) {
            return SimpleVariable.Number(_defaultName);
        }

        public WorkflowVariable VisitRecord(Unit context, IComplexContents contents) {
            // Optional members are left out of the record entirely, and each remaining member is
            // converted and renamed to its key. For example, members {a, b?} yield a record
            // holding only a.
            return new RecordVariable(_defaultName, contents.Members.Where(m => !contents.IsOptional(m.Key)).Select(m => m.Value.Accept(this, context).CloneAndRename(m.Key)));
        }

        public WorkflowVariable VisitFunction(Unit context, IFunctionSignature signature) {
            return new SimpleVariable(_defaultName, SimpleType.Unknown, false);
        }

        public WorkflowVariable VisitReference(Unit context, string name, Maybe<TypeNamespace> module, System.Collections.Generic.IReadOnlyList<Tau> arguments, IEnvironment<TypeConstructor> universe, IEnvironment<ITypeContainer> modules) {
            // A resolved reference without type arguments also stamps the referenced name and
            // module onto the result. A generic reference (with arguments) returns the bare
            // converted definition, and an unresolvable one becomes an untyped, non-any variable.
            if (Tau.TraverseReference(name, module, arguments, universe, modules).TryGetValue(out var tau))
                return arguments.Any()
                    ? tau.Accept(this, context)
                    : tau.Accept(this, context).SetTypeName(name, module);
            else
                return new UntypedVariable(_defaultName, any: false);
        }

        public WorkflowVariable VisitSequence(Unit context, Tau elementType) {
            var et = elementType.Accept(this, context);
            // A sequence whose elements convert to a record becomes a table built from that
            // record's members; any other element type stays a plain sequence.
            if (et.IsRecord())
                return new TableVariable(_defaultName, et.AsRecord().ComplexContents);
            return new SequenceVariable(_defaultName, et);
        }

        public WorkflowVariable VisitText(Unit context) {
            return SimpleVariable.Text(_defaultName);
        }

        public WorkflowVariable VisitUnknownPrimitive(Unit context) {
            return new SimpleVariable(_defaultName, SimpleType.Unknown, false);
        }

        /// <summary>
        /// Unbound type variables have no variable counterpart, so converting one throws
        /// NotSupportedException.
        /// </summary>
        public WorkflowVariable VisitVariable(Unit context, string name, TypeVariableScope scope) {
            throw new NotSupportedException();
        }

        public WorkflowVariable VisitQueryable(Unit context, Tau translator, Tau rowType) {
            // Only the row type is converted; the translator is ignored. A non-record row gives an
            // untyped variable rather than a sequence.
            var rt = rowType.Accept(this, context);
            if (rt.IsRecord())
                return new TableVariable(_defaultName, rt.AsRecord().ComplexContents);
            return new UntypedVariable(_defaultName, any: false);
        }

        public WorkflowVariable VisitUnion(Unit context, System.Collections.Generic.IReadOnlyCollection<Tau> cases, Maybe<Tau> caseJoin) {
            // The join type is the variable kind of the converted case join, or Untyped when there
            // is none. The union is built non-nullable, and an enclosing nullable type can wrap it
            // through VisitNullable.
            var joinType = caseJoin
                .Select(cj => cj.Accept(this, context).Type)
                .Otherwise(WorkflowVariable.VariableType.Untyped);
            return new UnionVariable(_defaultName, cases.Select(c => c.Accept(this, context)).ToList(), nullable: false, joinType);
        }

        public WorkflowVariable VisitVoid(Unit context) {
            return new VoidVariable(_defaultName);
        }

        /// <summary>
        /// The literal's text is kept as the variable's known value, which VariableToTypeVisitor
        /// turns back into a text literal type.
        /// </summary>
        public WorkflowVariable VisitTextLiteral(Unit context, string value) {
            return new SimpleVariable(_defaultName, SimpleType.Text, false) {
                KnownValue = value
            };
        }

        /// <summary>
        /// The value is stored through bool.ToString as "True" or "False", which bool.Parse in
        /// VariableToTypeVisitor reads back.
        /// </summary>
        public WorkflowVariable VisitBooleanLiteral(Unit context, bool value) {
            return new SimpleVariable(_defaultName, SimpleType.Boolean, false) {
                KnownValue = value.ToString()
            };
        }

        #endregion
    }
}
