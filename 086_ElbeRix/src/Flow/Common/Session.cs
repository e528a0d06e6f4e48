/*
 * Holds one session's token, environment, user name and language, plus system users and the custom
 * properties of the environment and of the user, each keyed by string.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Common
{
	public class Session
	{
		public Guid Token
		{
			get;
			set;
		}

		public string Environment
		{
			get;
			set;
		}

		public string UserName
		{
			get;
			set;
		}

		public string Language
		{
			get;
			set;
		}

		public Dictionary<string, string> SystemUsers { get; set; }

		public Dictionary<string, CustomProperty> EnvironmentCustomProperties { get; set; }

		public Dictionary<string, CustomProperty> UserCustomProperties { get; set; }
	}
}
