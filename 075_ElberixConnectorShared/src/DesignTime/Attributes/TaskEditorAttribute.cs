using System;

namespace Elberix.Connector.Shared.DesignTime.Attributes
{
	/// <summary>
	/// Names a task editor class and its version; the task configuration host loads the editor whose
	/// name and version match the designer's initialize request.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class TaskEditorAttribute : Attribute
	{
		public TaskEditorAttribute(string editorName, string version)
		{
			EditorName = editorName;
			Version = Version.Parse(version);
		}

		public string EditorName { get; }

		public Version Version { get; }
	}
}
