namespace ElbeRix.Portal.DTO.Translation
{
    /// <summary>
    /// Translation data object for imports, exports and deletion
    /// </summary>
    public class TranslationDto
    {
        /// <summary>
        /// DB identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Used to match the translation with an UI object
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// If type is a plugin, this is the plugin identifier
        /// </summary>
        public string ParentCode { get; set; }

        /// <summary>
        /// Language code
        /// </summary>
        /// <example>lv</example>
        public string Language { get; set; }

        /// <summary>
        /// Original value for Language = ENG. Used for easy matching
        /// </summary>
        public string OriginalValue { get; set; }

        /// <summary>
        /// Translated value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Translation context
        /// </summary>
        public string Context { get; set; }
    }
}
