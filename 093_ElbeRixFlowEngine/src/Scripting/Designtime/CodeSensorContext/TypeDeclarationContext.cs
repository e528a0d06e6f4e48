/*
 * Context that adds a type name, set once by the constructor and read-only from outside afterward.
 */
namespace ElbeRix.Flow.Engine.Scripting.Designtime.CodeSensorContext
{
    internal class TypeDeclarationContext : CodeSensorContextBase
    {
        public TypeDeclarationContext(string typeName)
        {
            TypeName = typeName;
        }

        public string TypeName { get; private set; }
    }
}
