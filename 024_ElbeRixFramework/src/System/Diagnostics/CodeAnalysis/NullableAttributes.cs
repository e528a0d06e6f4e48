/*
 * Declares two internal nullable-analysis attributes under the System.Diagnostics.CodeAnalysis
 * namespace, so that compiler null-state analysis can recognise them by their full names.
 */
namespace System.Diagnostics.CodeAnalysis
{
    [AttributeUsage( AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property)]
    internal sealed class AllowNullAttribute : Attribute
    {
        public AllowNullAttribute()
        {
        }
    }

    [AttributeUsage( AttributeTargets.Parameter)]
    internal sealed class NotNullWhenAttribute : Attribute
    {
        /// <summary>
        /// The flag gives the method result for which the marked parameter is not null.
        /// </summary>
        public NotNullWhenAttribute( bool returnValue) => ReturnValue = returnValue;

        public bool ReturnValue { get; }
    }
}
