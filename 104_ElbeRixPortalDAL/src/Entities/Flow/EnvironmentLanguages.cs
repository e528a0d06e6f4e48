namespace ElbeRix.Portal.DAL.Entities.Flow
{

    /// <summary>
    /// Row of the languages table, keyed by environment and language code together.
    /// </summary>
    public class EnvironmentLanguages
    {
        public virtual string LanguageCode { get; set; }
        public virtual int EnvironmentId { get; set; }

        /// <summary>
        /// Equality is by reference only, so two instances with the same key are never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            var other = obj as EnvironmentLanguages;
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return false;
        }
        public override int GetHashCode()
        {
            // Throws if LanguageCode is null.
            return EnvironmentId.GetHashCode() + LanguageCode.GetHashCode();
        }
    }
}
