/*
 * Abstract base for references to workflow variables or constants, usable wherever a trinket proxy
 * is expected. Each subtype converts itself to a VariableUsage, and XmlInclude lets XmlSerializer
 * handle the listed subtypes through this base type.
 */
using System;
using System.Xml.Serialization;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Workflow.Variables
{
    [XmlInclude(typeof(RecordFieldVariableReference))]
    [XmlInclude(typeof(RecordSetVariableReference))]
    [XmlInclude(typeof(RecordSetRowVariableReference))]
    [XmlInclude(typeof(SimpleVariableReference))]
    [XmlInclude(typeof(ConstantReference))]
    [Serializable]
    public abstract class WorkflowVariableReference : TrinketProxy
    {
        public abstract VariableUsage ToVariableUsage();
    }
}
