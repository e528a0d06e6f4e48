/*
 * Carries one environment's identity, language codes, workflow and anonymous-execution counts next
 * to their licensed limits, its address and its help link, all as plain settable data.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Common
{
	public class EnvironmentInfo
	{
		public Guid Guid { get; set; }

		public int Id { get; set; }

		public String Name { get; set; }

		public List<String> LanguageCodes { get; set; }

		public int ActiveWorkflows { get; set; }

		public int ActiveAnonymousWorkflows { get; set; }

		public int LicensedWorkflows { get; set; }

		public int LicensedAnonymousWorkflows { get; set; }

		public int AnonymousExecutions { get; set; }

		public int AnonymousExecutionsLimit { get; set; }

		public String Uri { get; set; }

		public String HelpLink { get; set; }
		
		public String HelpLinkDescription { get; set; }

		/// <summary>
		/// The name stands for the object whenever it is turned into text, for example when it is
		/// shown in a list.
		/// </summary>
		public override string ToString()
		{
			return this.Name;
		}
	}
}
