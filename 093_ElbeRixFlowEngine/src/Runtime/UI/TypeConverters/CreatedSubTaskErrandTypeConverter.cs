/*
 * Converts a created sub-task errand to and from JSON under version tag 1. It stores a removable
 * flag and an execution identity, then the shared errand fields through ErrandAbstractConverter.
 * FromJson wraps the container built by ContainerFromJson into a CreatedSubTaskErrand. Because
 * ContainerFromJson is internal, other code in the assembly can read the bare container on its
 * own.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    /// <summary>
    /// Handles reading and writing <see cref="CreatedSubTaskErrand" /> objects from a JSON representation.
    /// </summary>
    public class CreatedSubTaskErrandTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Version 1 of this converter.
        /// </summary>
        private const int VERSION = 1;

        // Fields
        private const string IS_REMOVABLE_PROPERTY_NAME = "r";
        private const string EXECUTION_IDENTITY_PROPERTY_NAME = "e";

        /// <inherit />
        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            return new CreatedSubTaskErrand(await ContainerFromJson(reader, context), context);
        }

        internal async ValueTask<CreatedSubTaskErrandContainer> ContainerFromJson(IJsonReader reader, PackingContext context)
        {
            // A tag other than 1 fails the assertion before any field is read.
            reader.AssertVersionTag(VERSION);

            var isRemovable = reader.ReadBoolProperty(IS_REMOVABLE_PROPERTY_NAME);
            var executionId = reader.ReadGuidProperty(EXECUTION_IDENTITY_PROPERTY_NAME);
            var parenterrand = await reader.ReadParentAsync(() => new ErrandAbstractConverter().FromJson(reader, context));

            // Guid.Empty is what ToJson writes when ExecutionIdentity is null, so it is mapped
            // back to null here, and a stored empty Guid comes back as null.
            return new CreatedSubTaskErrandContainer(
                isRemovable,
                executionId == Guid.Empty ? null : executionId,
                parenterrand);
        }

        /// <inherit />
        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var subtaskErrand = (CreatedSubTaskErrand)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteBoolProperty(IS_REMOVABLE_PROPERTY_NAME, subtaskErrand.IsRemovable);
            writer.WriteGuidProperty(EXECUTION_IDENTITY_PROPERTY_NAME, subtaskErrand.ExecutionIdentity ?? Guid.Empty);
            // The parent errand section follows this type's own fields, matching the read order in
            // ContainerFromJson.
            await writer.WriteParentAsync(() => new ErrandAbstractConverter().ToJson(subtaskErrand, writer, context));
        }
    }
}
