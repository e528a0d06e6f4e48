/*
 * Asks for the suitcase named by SuitcaseIdentifier to be packed, optionally with extra external
 * credentials and a flag that allows SQLite tables.
 */
using System;
using System.Collections.Generic;

using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.DC
{
	public class SharedSuitcasePackingRequest
	{
		public Guid SuitcaseIdentifier { get; set; }
		
		public List<SharedExternalCredential> AdditionalCredentials { get; set; }

        public bool AllowSQLiteTables { get; set; }
	}
}
