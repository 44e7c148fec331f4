/*
 * Serves as the general failure of the platform information service. PlatformInformationService
 * throws it for every vendor failure except a missing diagnosis language, with the vendor
 * exception kept as the inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace PdfCenter.Infrastructure.Platform
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class PlatformInformationServiceException : Exception
    {
        public PlatformInformationServiceException()
        {
        }

        public PlatformInformationServiceException(string message) : base(message)
        {
        }

        public PlatformInformationServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected PlatformInformationServiceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
