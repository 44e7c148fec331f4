/*
 * Plain Exception subclass that adds no members; its four constructors pass straight to the base,
 * and the protected one restores an instance from serialization data, as [Serializable] needs.
 */
using System;
using System.Runtime.Serialization;

namespace PdfCenter.Domain.Exceptions;

[Serializable]
public class NetworkApiException : Exception
{
  public NetworkApiException()
  {
  }

  public NetworkApiException(string message) : base(message)
  {
  }

  public NetworkApiException(string message, Exception innerException) : base(message, innerException)
  {
  }

  protected NetworkApiException(SerializationInfo info, StreamingContext context) : base(info, context)
  {
  }
}
