/*
 * Signals that the vendor platform could not supply the language set for diagnosis applications.
 * PlatformInformationService throws it with the vendor exception as inner exception, so callers
 * can catch it apart from the general service exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace PdfCenter.Infrastructure.Platform
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class NoDiagnosisApplicationsLanguageFoundException : Exception
    {
        public NoDiagnosisApplicationsLanguageFoundException()
        {
        }

        public NoDiagnosisApplicationsLanguageFoundException(string message) : base(message)
        {
        }

        public NoDiagnosisApplicationsLanguageFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
        /// <summary>
        /// Deserialization constructor used by the runtime formatter; the demand requires its
        /// callers to hold serialization-formatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected NoDiagnosisApplicationsLanguageFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
