/*
 * Holds a whole workflow in packed form. It carries its identity and version, a main identity and
 * version, a name, the lists of steps, lanes, public property templates and embedded workflows, a
 * typed language list and a global type space string. Each property is a bare read or replace of
 * its private field, so no checks tie the values together. For example, nothing keeps MainIdentity
 * equal to Identity or requires the lists to be non-empty. The lists are untyped PackedList
 * values, so this class does not fix what their entries are.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedWorkflow : PackingContainer
    {
        public PackedString Identity
        {
            get
            {
                return this.identity;
            }
            set
            {
                this.identity = value;
            }
        }
        public PackedString Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
            }
        }
        /// <summary>
        /// MainIdentity and MainVersion are strings separate from Identity and Version, so the two
        /// pairs may hold different values; this class only stores them.
        /// </summary>
        public PackedString MainIdentity
        {
            get
            {
                return this.mainIdentity;
            }
            set
            {
                this.mainIdentity = value;
            }
        }
        public PackedString MainVersion
        {
            get
            {
                return this.mainVersion;
            }
            set
            {
                this.mainVersion = value;
            }
        }
        public PackedString WorkflowName
        {
            get
            {
                return this.workflowName;
            }
            set
            {
                this.workflowName = value;
            }
        }
        public PackedList Steps
        {
            get
            {
                return this.steps;
            }
            set
            {
                this.steps = value;
            }
        }
        public PackedList Lanes
        {
            get
            {
                return this.lanes;
            }
            set
            {
                this.lanes = value;
            }
        }
        public PackedList PublicPropertyTemplates
        {
            get
            {
                return this.publicPropertyTemplates;
            }
            set
            {
                this.publicPropertyTemplates = value;
            }
        }
        public PackedList EmbeddedWorkflows
        {
            get
            {
                return this.embeddedWorkflows;
            }
            set
            {
                this.embeddedWorkflows = value;
            }
        }
        /// <summary>
        /// Languages is the one typed list on the workflow, a List&lt;string&gt; inside
        /// PackedObject, while the other collections use PackedList.
        /// </summary>
        public PackedObject<List<string>> Languages
        {
            get
            {
                return this.languages;
            }
            set
            {
                this.languages = value;
            }
        }
        public PackedString GlobalTypeSpace
        {
            get
            {
                return this.globalTypeSpace;
            }
            set
            {
                this.globalTypeSpace = value;
            }
        }
        private PackedString identity;
        private PackedString version;
        private PackedString mainIdentity;
        private PackedString mainVersion;
        private PackedString workflowName;
        private PackedList steps;
        private PackedList lanes;
        private PackedList publicPropertyTemplates;
        private PackedList embeddedWorkflows;
        private PackedObject<List<string>> languages;
        private PackedString globalTypeSpace;
    }
}
