/*
 * Describes a user entry point with a role list, a start parameter schema string and a flag for a
 * parameterless start. It is typed by PackedWorkflowEntryPoint, which is itself typed by
 * PackedSingleConnectionStep, so the chain reaches the single-connection step layer.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedUserEntryPoint : PackingContainer<PackedWorkflowEntryPoint>
    {
        public PackedObject<List<string>> Roles
        {
            get
            {
                return this.roles;
            }
            set
            {
                this.roles = value;
            }
        }
        public PackedString StartParameterSchema
        {
            get
            {
                return this.startParameterSchema;
            }
            set
            {
                this.startParameterSchema = value;
            }
        }
        /// <summary>
        /// This flag and the schema are independent fields, and nothing here requires a schema when
        /// the flag is false.
        /// </summary>
        public PackedBoolean AllowParameterlessStart
        {
            get
            {
                return this.allowParameterlessStart;
            }
            set
            {
                this.allowParameterlessStart = value;
            }
        }
        private PackedObject<List<string>> roles;
        private PackedString startParameterSchema;
        private PackedBoolean allowParameterlessStart;
    }
}
