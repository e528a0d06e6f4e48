/*
 * Type tests and checked casts over IValue: each IsX method tests the runtime type, and each AsX
 * casts through Cast, which throws a SyntaxException naming the expected kind instead of an
 * InvalidCastException; the ToIValue overloads wrap workflow variables and trinkets as script
 * values.
 */
using System.Threading.Tasks;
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
        /// Only exceptions thrown during the call to Dot itself are caught, not ones raised when
        /// the returned task is awaited; in that case a default ValueTask is returned, whose result
        /// is null.
        /// </summary>
        public static ValueTask<IValue> TryDotOrNull(this IValue value, string name)
        {
            try
            {
                return value.Dot(name);
            }
            catch
            {
                return new ValueTask<IValue>();
            }
        }

        /// <summary>
        /// FunctionValue is one such value, since it implements ISpecializableValue.
        /// </summary>
        internal static bool IsSpecializable(this IValue value)
        {
            return value is ISpecializableValue;
        }

        internal static ISpecializableValue AsSpecializable(this IValue value)
        {
            return value.Cast<ISpecializableValue>("specializable value");
        }

        /// <summary>
        /// The value seen as IValue, for example to build a ValueTask&lt;IValue&gt; from a concrete value.
        /// </summary>
        public static IValue AsIValue(this IValue value)
        {
            return value;
        }

        /// <summary>
        /// True only for the WorkflowVariableValue wrapper, not for a WorkflowVariable model
        /// object.
        /// </summary>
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
            // Each call creates a new wrapper around the variable.
            return new WorkflowVariableValue(variable);
        }

        public static bool IsTrinket(this IValue value)
        {
            return value is TrinketValueObject;
        }

        public static TrinketValueObject AsTrinket(this IValue value)
        {
            return value.Cast<TrinketValueObject>("value");
        }

        public static IValue ToIValue(this Trinket trinket)
        {
            return TrinketValueObject.Create(trinket);
        }

        public static bool IsType(this IValue value)
        {
            return value is TypeValue;
        }

        public static TypeValue AsType(this IValue value)
        {
            return value.Cast<TypeValue>("type");
        }

        public static bool IsFunction(this IValue value)
        {
            return value is FunctionValue;
        }

        public static FunctionValue AsFunction(this IValue value)
        {
            return value.Cast<FunctionValue>("function");
        }

        public static bool IsModule(this IValue value)
        {
            return value is ModuleValue;
        }

        public static ModuleValue AsModule(this IValue value)
        {
            return value.Cast<ModuleValue>("module");
        }

        public static bool IsExternInstance(this IValue value)
        {
            return value is ExternInstanceValue;
        }

        public static ExternInstanceValue AsExternInstance(this IValue value)
        {
            return value.Cast<ExternInstanceValue>("extern instance");
        }

        public static bool IsUndefined(this IValue value)
        {
            return value is UndefinedValue;
        }

        /// <summary>
        /// The is-pattern also fails for null, so a null value throws the same SyntaxException, for
        /// example "Expected a module" from AsModule.
        /// </summary>
        static T Cast<T>(this IValue value, string name) where T : IValue
        {
            if (!(value is T result)) throw new SyntaxException($"Expected a {name}");
            return result;
        }
    }
}
