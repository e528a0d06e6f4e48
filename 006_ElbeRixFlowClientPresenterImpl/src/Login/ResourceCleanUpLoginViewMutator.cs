/*
 * Decorates a login mutator: every call is forwarded to the inner one, and the cleanup action runs
 * before a password login or a token login starts. Cleanup happens even if that login then fails,
 * while OidcLogIn, credential checks, disconnect and device token updates pass through without it.
 */
namespace ElbeRix.Flow.Client.Presenter.Impl.Login
{
   using Continuation = Client.Presenter.Login.ILoginViewMutator<Client.Presenter.Shared.ErrorHandling.Response>;

   using System;
   using System.Threading.Tasks;
   using System.Collections.Generic;
   using Client.Presenter.Login;
   using Client.Presenter.Login.Oidc;
   using Client.Presenter.Shared.ErrorHandling;

   public class ResourceCleanUpLoginViewMutator : Continuation
   {
      private readonly Continuation _inner;
      private readonly Action _cleanUp;

      public ResourceCleanUpLoginViewMutator(Continuation inner, Action cleanUp)
      {
         _inner = inner;
         _cleanUp = cleanUp;
      }

      public async Task<Response> CheckRequiredExternalCredentials(string userId, LoginType type)
      {
         return await _inner.CheckRequiredExternalCredentials(userId, type);
      }

      public Task Disconnect()
      {
         return _inner.Disconnect();
      }

      public Task UpdateDeviceToken()
      {
         return _inner.UpdateDeviceToken();
      }

      /// <summary>
      /// Runs synchronously before the inner call; if the cleanup throws, the inner login is never
      /// started and the returned task is faulted.
      /// </summary>
      void OnLogin()
      {
         _cleanUp();
      }

      public async Task<Response> LogIn(string userId, IEnumerable<CredentialEntry> credentialEntries, string bearer = "")
      {
         OnLogin();
         return await _inner.LogIn(userId, credentialEntries, bearer);
      }

      public async Task<Response> LogInOidc(string token, IEnumerable<CredentialEntry> credentialEntries)
      {
         OnLogin();
         return await _inner.LogInOidc(token, credentialEntries);
      }

      public async Task<Response> OidcLogIn(IOidcLoginHandler loginHandler, IOidcHandler handler)
      {
         return await _inner.OidcLogIn(loginHandler, handler);
      }
   }
}
