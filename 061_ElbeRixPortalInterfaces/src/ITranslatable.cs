/*
 * Lists the translatable strings for an id and validates the model for that id.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.Interfaces
{
    public interface ITranslatable
    {
        IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id);

        void ValidateModel(int id);
    }
}
