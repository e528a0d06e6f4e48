/*
 * Reads and writes the part shared by every workflow step: identity, designer label, lane identity
 * and, from version 2 on, data source steps. Reading chooses a layout by the stored version tag.
 * Writing always uses the version 2 layout, so a step read from version 1 data is stored with an
 * empty data source list when it is written again.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    internal class WorkflowStepAbstractConverter
    {
        private const int VERSION = 2;
        private const string IDENTITY_NAME = "i";
        private const string DESIGNER_LABEL_NAME = "d";
        private const string LANE_IDENTITY_NAME = "l";
        private const string DATA_SOURCES_NAME = "ds";

        internal async ValueTask<WorkflowStepContainer> FromJson(IJsonReader reader,
                                                                 PackingContext context)
        {
            // Unlike AssertVersionTag elsewhere, the tag is read and returned, so that the older
            // layout can still be handled.
            var version = reader.ReadVersionTag();

            switch (version)
            {
                case 1:
                    return FromJsonV1(reader, context);
                case 2:
                    return await FromJsonV2(reader, context);
                default:
                    throw new ProgrammerSanityException($"Unknown version {version}");
            }
        }

        /// <summary>
        /// Version 1 data has no data sources, so the container gets an empty list rather than
        /// null.
        /// </summary>
        private WorkflowStepContainer FromJsonV1(IJsonReader reader,
                                                 PackingContext context)
        {
            // Guid.Parse throws if the stored string is not a valid GUID, which stops reading of
            // the whole step.
            var identity = Guid.Parse(reader.ReadStringProperty(IDENTITY_NAME));
            var label = reader.ReadStringProperty(DESIGNER_LABEL_NAME);
            var laneIdentity = Guid.Parse(reader.ReadStringProperty(LANE_IDENTITY_NAME));

            return new WorkflowStepContainer(identity, label, laneIdentity, new List<DataNode>());
        }

        private async ValueTask<WorkflowStepContainer> FromJsonV2(IJsonReader reader,
                                                                  PackingContext context)
        {
            var identity = Guid.Parse(reader.ReadStringProperty(IDENTITY_NAME));
            var label = reader.ReadStringProperty(DESIGNER_LABEL_NAME);
            var laneIdentity = Guid.Parse(reader.ReadStringProperty(LANE_IDENTITY_NAME));
            // Each data source is read as a full SingleConnectionStep and then wrapped in a
            // DataNode. An empty collection gives an empty list.
            var dataNodes = await reader.ReadMany<SingleConnectionStep>(DATA_SOURCES_NAME, context);

            return new WorkflowStepContainer(identity, label, laneIdentity,
                dataNodes.Select(step => new DataNode(step)).ToList());
        }

        internal async ValueTask ToJson(WorkflowStep step, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(IDENTITY_NAME, step.Identity.ToString());
            writer.WriteStringProperty(DESIGNER_LABEL_NAME, step.DesignerLabel);
            // Only the lane's identity is stored, not the lane itself; WorkflowTypeConverter
            // writes the lanes separately.
            writer.WriteStringProperty(LANE_IDENTITY_NAME, step.Lane.Identity.ToString());
            // Writes the Step of each data source, the reverse of the DataNode wrapping in
            // FromJsonV2.
            await writer.WriteMany(DATA_SOURCES_NAME, step.DataSources.Select(s => s.Step as ITypeConvertable), context);
        }
    }
}
