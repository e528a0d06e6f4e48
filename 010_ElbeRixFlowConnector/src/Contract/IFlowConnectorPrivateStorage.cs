/*
 * Declares the file operations a connector is given for its own files: opening to read or write,
 * checking, listing, deleting, resolving a path and writing text by file name.
 */
using System.Collections.Generic;
using System.IO;

namespace ElbeRix.Flow.Connector
{
	/// <summary>
	/// Files private to one connector (generated assemblies, their configuration, cached metadata).
	/// </summary>
	public interface IFlowConnectorPrivateStorage
	{
		Stream OpenRead(string fileName);

		bool Exists(string fileName);

		IEnumerable<string> FileNames { get; }

		IEnumerable<FileInfo> Files { get; }

		Stream OpenWrite(string fileName);

		void Delete(string fileName);

		void TryDelete(string fileName);

		void DeleteAllFiles();

		string GetAbsolutPath(string filename);

		/// <summary>
		/// When a caller leaves out allowFullAccess, it is passed as false.
		/// </summary>
		void WriteAllText(string filename, string text, bool allowFullAccess = false);

		void WhileInPath(string path, System.Action a);
	}
}
