namespace ElbeRix.Flow.Client.Presenter.Impl.Login.Oidc
{
   using System.Threading.Tasks;
   using Client.Presenter.Login.Oidc;
   using Client.Presenter.Shared;
   using Client.Presenter.Shared.Network;
   using Framework.Util;

   /// <summary>
   /// Re-runs interactive OIDC sign-in for a given configuration by handing the login handler a new
   /// OpenIdHandler that wraps it, and returns the handler's success-or-failure result unchanged.
   /// </summary>
   public class OidcReAuthenticator : IReAuthenticator
   {
      private readonly IOidcLoginHandler _loginHandler;
      public OidcReAuthenticator(IOidcLoginHandler loginHandler)
      {
         _loginHandler = loginHandler;
      }

      public Task<IEither<OidcLoginResult, OidcLoginFailure>> Authenticate(OidcConfiguration config)
      {
         return _loginHandler.Authenticate(new OpenIdHandler(config.ToSome()));
      }
   }
}
