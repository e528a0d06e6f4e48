/*
 * Provides type tests and checked casts on IValue for each value kind, plus wrappers that turn
 * workflow variables and trinkets into IValue. Also defines a function value bound to a self
 * value. The As methods share one Cast helper, so a mismatch surfaces as a SyntaxException naming
 * the expected kind.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Runtime;

namespace ElbeRix.Flow.Engine.Scripting
{
    public static class IValueExtensions
    {
        /// <summary>
        /// Any exception thrown by Dot is swallowed and turned into null, whether the member is
        /// missing or something else failed, so callers cannot tell the cause.
        /// </summary>
        public static IValue TryDotOrNull(this IValue value, string name)
        {
            try
            {
                return value.Dot(name);
            }
            catch
            {
                return null;
            }
        }

        internal static bool IsSpecializable(this IValue value)
        {
            return value is ISpecializableValue;
        }

        internal static ISpecializableValue AsSpecializable(this IValue value)
        {
            return value.Cast<ISpecializableValue>("specializable value");
        }

        // Variables

        public static bool IsVariable(this IValue value)
        {
            return value is WorkflowVariableValue;
        }

        public static WorkflowVariableValue AsVariable(this IValue value)
        {
            return value.Cast<WorkflowVariableValue>("variable");
        }

        public static IValue ToIValue(this WorkflowVariable variable)
        {
            return new WorkflowVariableValue(variable);
        }

        // Trinkets

        public static bool IsTrinket(this IValue value)
        {
            return value is TrinketValueObject;
        }

        /// <summary>
        /// The expected-kind text here is "value", so a failure reads "Expected a value".
        /// </summary>
        public static TrinketValueObject AsTrinket(this IValue value)
        {
            return value.Cast<TrinketValueObject>("value");
        }

        public static IValue ToIValue(this Trinket trinket)
        {
            return new TrinketValueObject(trinket);
        }

        // Type

        public static bool IsType(this IValue value)
        {
            return value is TypeValue;
        }

        public static TypeValue AsType(this IValue value)
        {
            return value.Cast<TypeValue>("type");
        }

        // Extern Instance

        public static bool IsExternInstance(this IValue value)
        {
            return value is ExternInstanceValue;
        }

        /// <summary>
        /// Unlike the other As methods this uses as, so a value of another kind yields null instead
        /// of a SyntaxException.
        /// </summary>
        public static ExternInstanceValue AsExternInstance(this IValue value)
        {
            return value as ExternInstanceValue;
        }

        // Function

        public static bool IsFunction(this IValue value)
        {
            return value is FunctionValue;
        }

        public static FunctionValue AsFunction(this IValue value)
        {
            return value.Cast<FunctionValue>("function");
        }

        // Module

        public static bool IsModule(this IValue value)
        {
            return value is ModuleValue;
        }

        public static ModuleValue AsModule(this IValue value)
        {
            return value.Cast<ModuleValue>("module");
        }

        // Undefined

        public static bool IsUndefined(this IValue value)
        {
            return value is UndefinedValue;
        }

        /// <summary>
        /// A null value also fails the is test and throws. Example: AsFunction on a ModuleValue
        /// throws SyntaxException with "Expected a function".
        /// </summary>
        private static T Cast<T>(this IValue value, string name)
            where T : IValue
        {
            if (!(value is T))
                throw new SyntaxException(string.Format("Expected a {0}", name));

            return (T)value;
        }
    }

    /// <summary>
    /// Pairs a function with the value it was reached from. It reports the original signature, so
    /// the self value is not a parameter and travels through the scope instead.
    /// </summary>
    internal class MemberFunctionValue : FunctionValue
    {
        private readonly FunctionValue _original;
        private readonly IValue _self;

        public MemberFunctionValue(FunctionValue original, IValue self)
        {
            _original = original;
            _self = self;
        }

        public override IFunctionSignature Signature
        {
            get { return _original.Signature; }
        }

        /// <summary>
        /// The arguments are forwarded unchanged. Only the scope is replaced, by a ScopeWithSelf
        /// built from the stored self value and the caller's scope.
        /// </summary>
        public override IValue Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            var argumentsWithSelf = new ScopeWithSelf(_self, scope);
            return _original.Call(arguments, argumentsWithSelf, adapter);
        }
    }
}
