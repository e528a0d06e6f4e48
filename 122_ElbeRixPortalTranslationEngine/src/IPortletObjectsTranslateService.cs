/*
 * Declares add, update and delete by integer id; Add also takes a copy flag.
 */
namespace ElbeRix.Portal.TranslationEngine
{
    public interface IPortletObjectsTranslateService
    {
        void Add(int id, bool isACopy);

        void Update(int id);

        void Delete(int id);
    }
}
