/*
 * Records that a language code is available in an environment. The environment id and the code
 * together form its identity, with no separate id.
 */
namespace ElbeRix.Portal.DAL.Entities.Flow
{

    public class EnvironmentLanguages
    {
        public virtual string LanguageCode { get; set; }
        public virtual int EnvironmentId { get; set; }

        /// <summary>
        /// Equality is by environment id and language code together.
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

            return EnvironmentId == other.EnvironmentId && string.Equals(LanguageCode, other.LanguageCode);
        }
        /// <summary>
        /// Adds the id to the code's hash, so EnvironmentId 4 gives 4 plus the code's hash. Equal
        /// instances always give equal sums.
        /// </summary>
        public override int GetHashCode()
        {
            return EnvironmentId.GetHashCode() + LanguageCode.GetHashCode();
        }
    }
}
