/*
 * Carries a type name, fixed in the constructor and read-only afterwards, alongside the base
 * properties.
 */
namespace ElbeRix.Flow.Engine.Scripting.Designtime.CodeSensorContext
{
    class TypeDeclarationContext : CodeSensorContextBase
    {
        public string TypeName { get; private set; }

        public TypeDeclarationContext(string typeName)
        {
            TypeName = typeName;
        }
    }
}
