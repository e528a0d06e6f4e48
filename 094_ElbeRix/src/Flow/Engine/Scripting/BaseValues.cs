/*
 * Provides the default behavior for script values. ValueBase answers every operation, and the
 * IsNil and IsTruthy queries, by throwing the exception a subclass builds from the operation's
 * name, so a concrete value overrides only what it supports; iteration and scope creation report
 * false rather than throw. FunctionValue narrows this for callable values: it requires Call and a
 * Signature, turns every unsupported operation into one SyntaxException, and can bind generic type
 * argument names to type values through Specialize.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ElbeRix.Flow.Engine.Scripting.Compilation;

    public abstract class ValueBase : IValue
    {
        /// <summary>
        /// Builds, but does not throw, the exception for an unsupported operation; name is the
        /// operation's name, which each default below passes as a literal.
        /// </summary>
        protected abstract Exception GetNonSupportedOperationException(string name);

        public virtual IValue IsNil { get { throw GetNonSupportedOperationException("IsNil"); } }
        public virtual bool IsTruthy { get { throw GetNonSupportedOperationException("IsTruthy"); } }
        /// <summary>
        /// Defaults to false, matching Iterate, whose default throws.
        /// </summary>
        public virtual bool CanBeIterated
        {
            get{ return false;}
        }


        /// <summary>
        /// A plain settable property; unlike the operations it never throws by default.
        /// </summary>
        public virtual string Alias {get;set;}

        public virtual IValue And(IValue other)
        {
            throw GetNonSupportedOperationException("And");
        }

        public virtual IValue Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            throw GetNonSupportedOperationException("Call");
        }

        public virtual IValue Concat(IValue other)
        {
            throw GetNonSupportedOperationException("Concat");
        }

        /// <summary>
        /// Defaults to false, matching CreateScope below; ExpressionContext.CreateScope checks this
        /// flag first, so values that keep the default fall back to the parent scope there instead
        /// of throwing.
        /// </summary>
        public virtual bool CanCreateScope
        {
            get { return false; }
        }

        public virtual IExpressionScope CreateScope(IExpressionScope parent)
        {
            throw GetNonSupportedOperationException("CreateScope");
        }


        public virtual IValue Dot(string symbol)
        {
            throw GetNonSupportedOperationException("Dot");
        }

        /// <summary>
        /// Takes an IValue, so it overloads rather than overrides object.Equals(object); the result
        /// is a script value, not a bool.
        /// </summary>
        public virtual IValue Equals(IValue other)
        {
            throw GetNonSupportedOperationException("Equals");
        }

        public virtual IValue Filter(ICanBeEvaluated evaluator, string aliasOrNull, IExpressionScope scope, bool exclude)
        {
            throw GetNonSupportedOperationException("Filter");
        }

        public virtual IValue GreaterThan(IValue other)
        {
            throw GetNonSupportedOperationException("GreaterThan");
        }

        public virtual IValue GreaterThanOrEquals(IValue other)
        {
            throw GetNonSupportedOperationException("GreaterThanOrEquals");
        }

        public virtual IValue In(IValue other)
        {
            throw GetNonSupportedOperationException("In");
        }

        public virtual IEnumerable<IValue> Iterate()
        {
            throw GetNonSupportedOperationException("Iterate");
        }

        public virtual IValue LessThan(IValue other)
        {
            throw GetNonSupportedOperationException("LessThan");
        }

        public virtual IValue LessThanOrEquals(IValue other)
        {
            throw GetNonSupportedOperationException("LessThanOrEquals");
        }

        public virtual IValue Like(IValue other)
        {
            throw GetNonSupportedOperationException("Like");
        }

        public virtual IValue Map(ICanBeEvaluated evaluator, IExpressionScope scope)
        {
            throw GetNonSupportedOperationException("Map");
        }

        public virtual IValue Minus(IValue other)
        {
            throw GetNonSupportedOperationException("Minus");
        }

        public virtual IValue Mod(IValue other)
        {
            throw GetNonSupportedOperationException("Mod");
        }

        public virtual IValue Not()
        {
            throw GetNonSupportedOperationException("Not");
        }

        public virtual IValue NotEquals(IValue other)
        {
            throw GetNonSupportedOperationException("NotEquals");
        }

        public virtual IValue Or(IValue other)
        {
            throw GetNonSupportedOperationException("Or");
        }

        public virtual IValue OrderBy(IEnumerable<IOrderByClause> clauses, ILiteralAdapter adapter)
        {
            throw GetNonSupportedOperationException("OrderBy");
        }

        public virtual IValue Plus(IValue other)
        {
            throw GetNonSupportedOperationException("Plus");
        }

        public virtual IValue Through(IValue other)
        {
            throw GetNonSupportedOperationException("Through");
        }

        public virtual IValue Times(IValue other)
        {
            throw GetNonSupportedOperationException("Times");
        }

        public virtual IValue UnaryMinus()
        {
            throw GetNonSupportedOperationException("UnaryMinus");
        }

        public virtual IValue UnaryTimes()
        {
            throw GetNonSupportedOperationException("UnaryTimes");
        }

        public virtual IValue Update(IEnumerable<IRecordReassignment> reassignments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            throw GetNonSupportedOperationException("Update");
        }
    }

    public abstract class FunctionValue : ValueBase, ISpecializableValue
    {
        public abstract IValue Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter);

        public abstract IFunctionSignature Signature { get; }

        /// <summary>
        /// Empty by default, which makes IsGeneric false and Specialize throw; a generic function
        /// overrides this with its type argument names.
        /// </summary>
        public virtual IEnumerable<string> GenericTypeArgumentNames { get { return Enumerable.Empty<string>(); } }
        public bool IsGeneric { get { return GenericTypeArgumentNames.Any(); } }


        /// <summary>
        /// True only when the signature reports a type name for the parameter at index and that
        /// name is one of the generic type argument names; a null type name gives false.
        /// </summary>
        public bool IsGenericParameter(int index)
        {
            var expecteType = this.Signature.GetParameterTypeNameOrNull(index);
            return expecteType != null && GenericTypeArgumentNames.Contains(expecteType);
        }


        /// <summary>
        /// Pairs each generic name with the type value at the same position; Zip stops at the
        /// shorter sequence, so names T and U with one type value A give {T: A} and leave U
        /// unbound, while a repeated name makes ToDictionary throw ArgumentException.
        /// </summary>
        public IValue Specialize(IEnumerable<TypeValue> typeValues)
        {
            if (!IsGeneric)
                throw new SyntaxException("Cannot specialize a non-generic type.");

            var typeArgDict = GenericTypeArgumentNames
                .Zip(typeValues, (name, type) => new { name, type })
                .ToDictionary(x => x.name, x => x.type);

            return new SpecializedFunctionValue(this, typeArgDict);
        }


        /// <summary>
        /// Ignores name, so every unsupported operation on a function gives the same
        /// SyntaxException message.
        /// </summary>
        protected override Exception GetNonSupportedOperationException(string name)
        {
            return new SyntaxException("Invalid operation on a function value.");
        }
    }
}
