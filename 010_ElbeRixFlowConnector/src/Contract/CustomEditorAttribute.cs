using System;

namespace ElbeRix.Flow.Connector
{
	/// <summary>
	/// Names the editor a configuration sub section's property is edited with in the connector
	/// property grid: the editor type, a text shown beside it and the editor member bound to the value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class CustomEditorAttribute : Attribute
	{
		public CustomEditorAttribute(Type editor, string description, string bindMember)
		{
			Editor = editor;
			Description = description;
			BindMember = bindMember;
		}

		/// <summary>
		/// The editor named by its assembly-qualified type name; null where that assembly is not loaded.
		/// </summary>
		public CustomEditorAttribute(string editorTypeName, string description, string bindMember)
			: this(Type.GetType(editorTypeName, false), description, bindMember)
		{
		}

		public Type Editor { get; }

		public string Description { get; }

		public string BindMember { get; }
	}
}
