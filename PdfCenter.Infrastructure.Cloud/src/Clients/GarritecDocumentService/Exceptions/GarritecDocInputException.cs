/*
 * Carries an input-validation failure together with the name of the field that failed and whether
 * it was null or empty, so callers can report errors by field.
 */
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Enums;
using System;
using System.Runtime.Serialization;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Exceptions
{
    [Serializable]
    public class GarritecDocInputException : Exception
    {
        /// <summary>
        /// Leaves PropertyName and PropertyErrorType null.
        /// </summary>
        public GarritecDocInputException() : base() { }

        public GarritecDocInputException(string message, string propertyName, PropertyErrorType propertyErrorType) :
            base(message)
        {
            PropertyName = propertyName;
            PropertyErrorType = propertyErrorType;
        }

        public GarritecDocInputException(string message, string propertyName, PropertyErrorType propertyErrorType, Exception innerException) :
            base(message, innerException)
        {
            PropertyName = propertyName;
            PropertyErrorType = propertyErrorType;
        }

        /// <summary>
        /// Restores only the base exception state; PropertyName and PropertyErrorType stay null.
        /// </summary>
        protected GarritecDocInputException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Nullable, so an instance built without an error kind reads as null here.
        /// </summary>
        public PropertyErrorType? PropertyErrorType { get; }
        public string PropertyName { get; }
    }
}
