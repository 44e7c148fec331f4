/*
 * Wraps a failure of LoginFromZero and keeps its message and inner exception.
 */
using System;

namespace PdfCenter.Infrastructure.SingleSignOn.Exceptions
{
    public class LoginFromZeroServiceException : Exception
    {
        public LoginFromZeroServiceException(string message, Exception inner) : base(message, inner) { }
    }
}
