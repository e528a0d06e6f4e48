/*
 * Holds one language's value for a Translation and links back to that Translation.
 */
namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class TranslationValue : Entity<int>
    {
        public virtual string Language { get; set; }
        public virtual string Value { get; set; }
        public virtual Translation Translation { get; set; }

        public TranslationValue()
        {
        }
    }
}
