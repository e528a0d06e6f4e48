namespace System
{
    internal static class TypeExtensions
    {
        /// <summary>
        /// True for open and closed generic types alike.
        /// </summary>
        public static bool IsGenericType(this Type type)
        {
            return type.IsGenericType;
        }
    }
}
