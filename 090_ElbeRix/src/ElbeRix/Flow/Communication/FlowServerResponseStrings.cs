namespace ElbeRix.Flow.Communication
{
    /// <summary>
    /// These reply values have different casing, "ok" and "NotReady", and that casing is part of
    /// each value.
    /// </summary>
    public static class FlowServerResponseStrings
    {
        /// <summary>
        /// The value is all lower case.
        /// </summary>
        public const string Ok = "ok";
        // In some cases when the application is not ready to handle the required operation, Flow Server returns this value
        public const string NotReady = "NotReady";
    }
}
