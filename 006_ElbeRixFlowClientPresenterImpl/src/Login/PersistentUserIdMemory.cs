/*
 * Stores the remembered user id in preferences under one fixed key, so it outlasts the process.
 * Clear writes an empty string instead of removing the key, and Get filters empty values, so a
 * cleared or never-set id reads back as none.
 */
namespace ElbeRix.Flow.Client.Presenter.Impl.Login
{
   using Client.Presenter.Login;
   using Client.Presenter.Preferences;
   using Framework.Util;


   public class PersistentUserIdMemory : IUserIdMemory
   {
      private const string UsernamePrefKey = "UsernameMemory";
      private readonly IPreferencesStore _preferencesStore;

      public PersistentUserIdMemory(IPreferencesStore preferencesStore)
      {
         _preferencesStore = preferencesStore;
      }

      public IMaybe<string> Get()
      {
         return _preferencesStore.GetString(UsernamePrefKey).Where(s => !string.IsNullOrEmpty(s));
      }

      public void Clear()
      {
         _preferencesStore.PutString(UsernamePrefKey, string.Empty);
      }

      public void Put(string userId)
      {
         _preferencesStore.PutString(UsernamePrefKey, userId);
      }
   }
}
