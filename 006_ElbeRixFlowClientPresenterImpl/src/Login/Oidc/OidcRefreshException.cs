namespace ElbeRix.Flow.Client.Presenter.Impl.Login.Oidc
{
   using System;

   /// <summary>
   /// An exception type with no state of its own that offers the usual constructor set, including
   /// the protected serialization constructor that the Serializable attribute relies on.
   /// </summary>
   [Serializable]
   public class OidcRefreshException : Exception
   {
      public OidcRefreshException() { }
      public OidcRefreshException(string message) : base(message) { }
      public OidcRefreshException(string message, Exception innerException) : base(message, innerException) { }
      protected OidcRefreshException(
         System.Runtime.Serialization.SerializationInfo info,
         System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
   }
}
