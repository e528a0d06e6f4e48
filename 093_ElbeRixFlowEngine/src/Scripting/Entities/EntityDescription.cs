/*
 * Holds the name, display name, member contents and key field of an entity. The constructor checks
 * that the name is a valid variable name and that the key field is one of the contents' members
 * before it sets any property.
 */
using System;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting.Entities
{
    public class EntityDescription
    {
        public EntityDescription(string name, string displayName, IComplexContents contents, string keyField)
        {
            ThrowIfInvalid(name, contents, keyField);

            Name = name;
            DisplayName = displayName;
            Contents = contents;
            KeyField = keyField;
        }

        private static void ThrowIfInvalid(string name, IComplexContents contents, string keyField)
        {
            if (!WorkflowVariable.IsValidVariableName(name, false))
                throw new ArgumentException("'" + name + "' is an invalid name for an entity.");

            // A null contents reference fails here with a NullReferenceException; the display name
            // is never checked.
            if (!contents.Members.ContainsKey(keyField))
                throw new ArgumentException("The key field '" + keyField + "' is not a part of the entity contents.");
        }

        public string KeyField { get; private set; }
        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public IComplexContents Contents { get; private set; }
    }
}
