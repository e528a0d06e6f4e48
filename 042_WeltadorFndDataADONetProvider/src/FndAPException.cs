/*
 * Provider exception that passes a message and an inner exception up to FndException; ErrorCode
 * and ErrorPosition always return 0.
 */
using System;
using Weltador.Fnd.AccessProvider;

namespace Weltador.Fnd.Data.ADONetProvider
{
   public class FndApException : FndException
   {
      public FndApException( string message, Exception innerException ) : base( message, innerException )
      {

      }

      public int ErrorCode
      {
         get { return 0; }
      }

      public int ErrorPosition
      {
         get { return 0; }
      }
   }
}
