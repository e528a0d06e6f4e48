/*
 * Describes a named entity: its display name, its member contents and which member is its key.
 * Validation runs once in the constructor, so an instance always has a valid name and a key that
 * is among its members.
 */
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting.Entities
{
    public class EntityDescription
    {
        public EntityDescription(string name, string displayName, IComplexContents contents, string keyField)
        {
            // Validation runs before any property is set, so a bad name or key field throws
            // without leaving a half-built object.
            ThrowIfInvalid(name, contents, keyField);
            Name = name;
            DisplayName = displayName;
            Contents = contents;
            KeyField = keyField;
        }

        private static void ThrowIfInvalid(string name, IComplexContents contents, string keyField)
        {
            if (!WorkflowVariable.IsValidVariableName(name, false))
                throw new System.ArgumentException(string.Format("'{0}' is an invalid name for an entity.", name));

            if (!contents.Members.ContainsKey(keyField))
                throw new System.ArgumentException(string.Format("The key field '{0}' is not a part of the entity contents.", keyField));
        }

        public string KeyField { get; private set; }

        public string Name { get; private set; }

        public string DisplayName { get; private set; }

        public IComplexContents Contents { get; private set; }
    }
}
