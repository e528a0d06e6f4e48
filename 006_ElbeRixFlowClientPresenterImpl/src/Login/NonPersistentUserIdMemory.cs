/*
 * Keeps a remembered user id in memory only; because Get filters out null and empty values,
 * Put(null) or Put("") reads back as none, just as after Clear.
 */
namespace ElbeRix.Flow.Client.Presenter.Impl.Login
{
   using Client.Presenter.Login;
   using Framework.Util;

   public class NonPersistentUserIdMemory : IUserIdMemory
   {
      private IMaybe<string> _memorized = new None<string>();

      public NonPersistentUserIdMemory()
      {
      }

      public NonPersistentUserIdMemory(string memorized)
      {
         Put(memorized);
      }

      public IMaybe<string> Get()
      {
         return _memorized.Where(s => !string.IsNullOrEmpty(s));
      }

      public void Clear()
      {
         _memorized = Actually.No<string>();
      }

      public void Put(string userId)
      {
         _memorized = new Some<string>(userId);
      }
   }
}
