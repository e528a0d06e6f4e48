namespace ElbeRix.Flow.Engine.Runtime
{
    using System.Linq;
    using ElbeRix.Flow.Engine.Runtime.Data;
    using ElbeRix.Flow.Engine.Model;

    /// <summary>
    /// Contains extension methods for workflow related classes.
    /// </summary>
    public static class WorkflowExtensions
    {
        /// <summary>
        /// Resolves public properties for a workflow into an trinkets dictionary.
        /// </summary>
        /// <param name="workflow">The workflow whose properties to resolve.</param>
        /// <param name="trinkets">A trinket space in which to resolve property values.</param>
        /// <returns>A trinket space containing values for all the properties <paramref name="workflow"/> that can be resolved.</returns>
        /// <remarks>
        /// If no trinket is found for a property, an empty string value is used.
        /// </remarks>
        public static ITrinketSpace ResolvePublicProperties(this Workflow workflow, ITrinketSpace trinkets)
        {
            // ToDictionary throws on two public properties with the same name. A property whose
            // variable does not resolve gets an empty string rather than being left out, so every
            // public property has an entry.
            var result = workflow
                .PublicProperties
                .ToDictionary(p => p.Name, p => p.VariableUsage.ResolveTrinketOrNull(trinkets) ?? StringTrinket.Empty);

            return new TrinketDictionary(result);
        }
    }
}
