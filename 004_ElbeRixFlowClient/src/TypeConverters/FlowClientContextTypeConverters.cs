/*
 * Builds the single JSON converter resolver shared through DefaultResolver. It maps four client
 * types to their converters and registers the flow engine's default resolver as a sub-resolver.
 */
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json.Manual;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Client.TypeConverters
{
    public static class FlowClientContextTypeConverters
    {
        private static ITypeConverterResolver GetDefaultResolver()
        {
            var jsonResolver = new JsonTypeConverterResolver();
            jsonResolver.RegisterTypeConverter(typeof(SharedSensitiveSession), new SharedSensitiveSessionTypeConverter());
            jsonResolver.RegisterTypeConverter(typeof(FlowServerContact), new FlowServerContactTypeConverter());
            jsonResolver.RegisterTypeConverter(typeof(FlowClient), new FlowClientTypeConverter());
            jsonResolver.RegisterTypeConverter(typeof(FlowSession), new FlowSessionTypeConverter());
            // The engine resolver is attached as a sub-resolver, after the four client converters
            // are registered.
            jsonResolver.RegisterSubResolver(FlowEngineTypeConverters.DefaultResolver);

            return jsonResolver;
        }

        /// <summary>
        /// Initialized once with the static class, so all users share the same resolver instance.
        /// </summary>
        public static ITypeConverterResolver DefaultResolver { get; } = GetDefaultResolver();
    }
}
