/*
 * Carries the exception of a failed sign-in to the messenger's subscribers.
 */
using System;

namespace PdfCenter.Infrastructure.SingleSignOn.Messages
{
    public class SignInExceptionMessage
    {
        public SignInExceptionMessage(Exception exception) => Exception = exception;
        public Exception Exception { get; }
    }
}
