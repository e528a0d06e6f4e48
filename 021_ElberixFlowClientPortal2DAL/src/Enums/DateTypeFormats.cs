namespace Elberix.Flow.Client.Portal2.DAL.Enums
{
    /// <summary>
    /// Gives a DateTime format of date, T, time with milliseconds, then a literal Z.
    /// </summary>
    public static class DateTypeFormats
    {
        public static readonly string UNIVERSAL_ZULU = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'";
    }
}
