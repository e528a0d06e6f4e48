/*
 * Holds a split step's continuation connection and its list of spawn connections. It is typed
 * directly by PackedWorkflowStep, not by the single-connection layer.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedSplitStep : PackingContainer<PackedWorkflowStep>
    {
        public PackedString ContinuationConnection
        {
            get
            {
                return this.continuationConnection;
            }
            set
            {
                this.continuationConnection = value;
            }
        }
        /// <summary>
        /// Spawn connections are Guids while ContinuationConnection is a string, so the two kinds
        /// of link are packed in different forms.
        /// </summary>
        public PackedObject<List<Guid>> SpawnConnections
        {
            get
            {
                return this.spawnConnections;
            }
            set
            {
                this.spawnConnections = value;
            }
        }
        private PackedString continuationConnection;
        private PackedObject<List<Guid>> spawnConnections;
    }
}
