/*
 * Exception for a method that returned null. The message constructors prefix the given text with
 * "Null value returned from", so callers pass the method's name rather than a full sentence.
 */
namespace ElbeRix.Flow.Client.Presenter
{
  using System;
  using System.Runtime.Serialization;

  [Serializable]
  public class MethodReturnedNullException : Exception
  {
    public MethodReturnedNullException() { }

    public MethodReturnedNullException(string message) : base($"Null value returned from {message}") { }

    public MethodReturnedNullException(string message, Exception innerException) : base($"Null value returned from {message}", innerException) { }

    /// <summary>
    /// Serialization constructor that goes with the Serializable attribute.
    /// </summary>
    protected MethodReturnedNullException(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }
}
