/*
 * Holds how a runtime value is obtained, either as a constant Value or as an expression read from
 * the trinket space. A static builder hands out a fresh configuration per mode, and Clone makes a
 * deep copy through serialization.
 */
namespace ElbeRix.Flow.ApiConnector.Contracts
{
    using System.IO;
    using System.Runtime.Serialization;
    using System.Threading.Tasks;

    using ElbeRix.Flow.Engine.Extensions;
    using ElbeRix.Flow.Engine.Runtime;

    [DataContract(IsReference = true)]
    public class RuntimeConfiguration
    {
        [DataMember]
        public RuntimeMode Mode { get; set; }

        [DataMember]
        public string MappingExpression { get; set; }

        [DataMember]
        public object Value { get; set; }

        /// <summary>
        /// Constant mode returns Value as text and VariableMapping evaluates the expression. Any
        /// other mode breaks into an attached debugger and returns an empty string.
        /// </summary>
        public string GetRuntimeValue(ITrinketSpace trinkets)
        {
            if (this.Mode == RuntimeMode.Constant)
            {
                return this.Value.ToString();
            }

            if (this.Mode == RuntimeMode.VariableMapping)
            {
                // Runs the read on the thread pool and blocks for its result, so an exception from
                // the read reaches the caller.
                return Task.Run(() => trinkets.ReadFromExpressionOrThrow(this.MappingExpression)).GetAwaiter().GetResult().ToString();
            }

            if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            return string.Empty;
        }

        public RuntimeConfiguration Clone()
        {
            // Round-trips through NetDataContractSerializer, and IsReference keeps shared
            // references shared in the copy.
            var serializer = new System.Runtime.Serialization.NetDataContractSerializer();
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, this);
                stream.Position = 0;
                return serializer.Deserialize(stream) as RuntimeConfiguration;
            }
        }
    }

    public static class RuntimeConfigurationBuilder
    {
        /// <summary>
        /// Each property builds a new instance, so calling WithValue on one never changes another.
        /// </summary>
        public static RuntimeConfiguration CustomRecordMapping => new RuntimeConfiguration() {Mode = RuntimeMode.CustomRecordMapping};

        public static RuntimeConfiguration Unassigned => new RuntimeConfiguration() {Mode = RuntimeMode.Unassigned};

        public static RuntimeConfiguration Constant => new RuntimeConfiguration() {Mode = RuntimeMode.Constant};

        public static RuntimeConfiguration VariableMapping => new RuntimeConfiguration() {Mode = RuntimeMode.VariableMapping};

        public static RuntimeConfiguration WithValue(this RuntimeConfiguration config, object value)
        {
            config.Value = value;
            return config;
        }
    }
}
