/*
 * Describes the flow home: its address, the server address and time, and a server assembly
 * version. It is version 2 of a BcObject type. The constructor stamps Version 2, and
 * GetFromPreviousVersion upgrades version 1 JSON by reading it through SharedFlowHomeInfoVer1 and
 * copying the three fields both versions share.
 */
using System;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Json.BackwordCompatibility;
using ElbeRix.Flow.Communication.DC.Archive.SharedFlowHomeInfo;

namespace ElbeRix.Flow.Communication.DC.Environment
{
	// V2
	public class SharedFlowHomeInfo : BcObject
	{
		#region ***Fields***

		private string flowHomeAddress;
		private string serverAddress;
		private DateTime serverTime;

		private NcAssemblyVersion flowServerVersion;

		#endregion

		#region ***Public Methods***
		public SharedFlowHomeInfo()
		{
			// The base class serializes this value as BcVersion, which marks the JSON as written
			// by this class.
			this.Version = 2;
		}

		/// <summary>
		/// FlowServerVersion is not read from the old data but set to
		/// AssemblyUtil.FrameworkAssemblyVersion. The new object's own constructors also set
		/// Version to 2 and fill in its type and assembly names.
		/// </summary>
		public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
		{
			var previousVersion = SharedFlowHomeInfoVer1.GetFromPreviousVersion(jObject);
			return new SharedFlowHomeInfo()
			{
				FlowHomeAddress = previousVersion.FlowHomeAddress,
				ServerTime = previousVersion.ServerTime,
				ServerAddress = previousVersion.ServerAddress,
				FlowServerVersion = AssemblyUtil.FrameworkAssemblyVersion,
			};
		}
		#endregion

		#region ***Properties***

		public string FlowHomeAddress
		{
			get { return flowHomeAddress; }
			set { flowHomeAddress = value; }
		}

		public string ServerAddress
		{
			get { return serverAddress; }
			set { serverAddress = value; }
		}

		public DateTime ServerTime
		{
			get { return serverTime; }
			set { serverTime = value; }
		}

		public NcAssemblyVersion FlowServerVersion
		{
			get { return flowServerVersion; }
			set { flowServerVersion = value; }
		}

		#endregion
	}
}
