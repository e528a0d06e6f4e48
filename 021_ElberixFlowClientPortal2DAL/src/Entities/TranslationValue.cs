/*
 * Holds one translated value for a language string, keyed by int.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Entities
{
    public class TranslationValue : Entity<int>
    {
        public virtual string Language { get; set; }
        public virtual string Value { get; set; }
    }
}
