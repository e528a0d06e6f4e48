namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Helpers
{
	/// <summary>App Portal Import export validation issues constants.</summary>
	internal class ImportValidationIssues
	{
		/// <summary>Not a valid .Tab file.</summary>
		public const string NotTabImportFile = "NotTabImportFile";

		/// <summary>Content to parse was empty.</summary>
		public const string DataNotParsed = "Selected file can not be parsed, or does not contain any data.";

		/// <summary>The selected or active page id is not valid.</summary>
		public const string InvalidSelectedPageId = "Selected/Active Page Id is not valid!";
	}
}
