/*
 * Plain Exception subclass shaped like NetworkApiException: every constructor forwards to the
 * base, the protected one supports [Serializable] deserialization, and code coverage tools skip
 * the type.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace PdfCenter.Domain.Exceptions;

[Serializable]
[ExcludeFromCodeCoverage]
public class ProcessServiceException : Exception
{
  public ProcessServiceException()
  {
  }

  public ProcessServiceException(string message) : base(message)
  {
  }

  public ProcessServiceException(string message, Exception innerException) : base(message, innerException)
  {
  }

  protected ProcessServiceException(SerializationInfo info, StreamingContext context) : base(info, context)
  {
  }
}
