/*
 * Wraps an engine VariableUsage so it can pass through XML and binary serialization as a single
 * type-and-path string. Both formats go through __Path: reading it formats the usage and writing
 * it parses one back. Implicit conversions let callers pass either type and map null to null.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Util
{
	[Serializable]
	public class DesignerVariableUsage : ISerializable
	{
		VariableUsage variableUsage;
		public static implicit operator DesignerVariableUsage(VariableUsage variableUsage)
		{
			if (variableUsage is null)
			{
				return null;
			}
			return new DesignerVariableUsage(variableUsage);
		}
		public DesignerVariableUsage(VariableUsage usage)
		{
			this.VariableUsage = usage;
		}

		public DesignerVariableUsage()
		{
		}

		public static implicit operator VariableUsage(DesignerVariableUsage designerUsage)
		{
			if (designerUsage == null)
			{
				return null;
			}

			return designerUsage.VariableUsage;
		}

		public override string ToString()
		{
			return VariableUsage.ToString();
		}

		/// <summary>
		/// Excluded from XML, so only the Path element carries the usage.
		/// </summary>
		[XmlIgnore]
		public VariableUsage VariableUsage
		{
			get { return this.variableUsage; }
			set { this.variableUsage = value; }
		}

		[XmlElement("Path")]
		public string __Path
		{
			get { return this.VariableUsage.Return(v => v.ToTypeAndPathString(), null); }
			// A null string clears the usage; any other value must parse with ParseWithType.
			set { this.VariableUsage = value != null ? VariableUsage.ParseWithType(value) : null; }
		}

		#region ISerializable Members
		protected DesignerVariableUsage(SerializationInfo info, StreamingContext context)
		{
			// Setting the value through __Path makes binary deserialization rebuild the usage by
			// parsing.
			__Path = (string)info.GetValue("__Path", typeof(string));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("__Path", __Path);
		}
		#endregion
	}
}
