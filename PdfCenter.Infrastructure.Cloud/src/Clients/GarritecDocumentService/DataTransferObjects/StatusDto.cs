/*
 * Holds a fixed code and message for a status. It gives that pair value equality with a matching
 * hash and renders it as JSON or as a multi-line text block. The JSON options are read once in the
 * constructor and reused by every ToJson call. Validation always reports no errors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.DataTransferObjects
{
    public class StatusDto : IEquatable<StatusDto>, IValidatableObject
    {
        private readonly JsonSerializerOptions _jsonOptions;

        public StatusDto(string code, string message)
        {
            Code = code;
            Message = message;

            // The options are looked up once here, and each later ToJson call uses this stored
            // reference.
            _jsonOptions = GeneralSerializerOptions.Options;
        }

        public string Code { get; }
        public string Message { get; }

        public bool Equals(StatusDto input)
        {
            if (input == null)
            {
                return false;
            }

            // Each property matches when both sides are null or the strings are equal by ordinal
            // comparison.
            return
                (
                    Code == input.Code ||
                    Code != null &&
                    Code.Equals(input.Code)
                ) &&
                (
                    Message == input.Message ||
                    Message != null &&
                    Message.Equals(input.Message)
                );
        }

        public override bool Equals(object input)
        {
            // A null argument or any object that is not a StatusDto becomes null through the as
            // cast and so compares unequal.
            return Equals(input as StatusDto);
        }

        public override int GetHashCode()
        {
            // Null properties are skipped. With Code and Message both null the hash is 41, and
            // with only Code set it is 41 * 59 + Code's hash.
            var hashCode = 41;

            if (Code != null)
            {
                hashCode = hashCode * 59 + Code.GetHashCode();
            }

            if (Message != null)
            {
                hashCode = hashCode * 59 + Message.GetHashCode();
            }

            return hashCode;
        }

        public virtual string ToJson()
        {
            // Writes the public Code and Message properties; the private options field is not
            // itself serialized.
            return JsonSerializer.Serialize(this, _jsonOptions);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine("Status {");
            sb.AppendLine("  Code: " + Code);
            sb.AppendLine("  Message: " + Message);
            sb.AppendLine("}");

            return sb.ToString();
        }

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Has no object-level rules, so DataAnnotations validation adds no errors.
            yield break;
        }
    }
}
