namespace Microsoft.CodeAnalysis
{
    // workaround to allow nullable fields in netstandard 2.0
    // see https://github.com/dotnet/csharplang/issues/222#issuecomment-353645178


#if NETSTANDARD2_0
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {
    }
#endif
}
