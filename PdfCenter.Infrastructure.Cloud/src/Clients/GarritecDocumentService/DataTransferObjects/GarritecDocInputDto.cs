/*
 * Builds an upload request for a vehicle document. The constructor rejects the request as soon as
 * a required field is null or blank and trims the two optional fields to fixed lengths. Required
 * fields are checked one after another, so only the first field that fails is reported, through a
 * GarritecDocInputException that names the field and says whether it was null or empty. Equality,
 * hashing and a printable form follow, and the printable form shows only the start of the base 64
 * file. DataAnnotations validation adds nothing beyond the constructor checks.
 */
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Enums;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Exceptions;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.DataTransferObjects
{
    public class GarritecDocInputDto : IEquatable<GarritecDocInputDto>, IValidatableObject
    {
        /// <summary>
        /// Required arguments are checked in parameter order from vin to file; odometer and
        /// ecuDiogenesName are optional and never cause an exception.
        /// </summary>
        public GarritecDocInputDto(
            string vin,
            string dealerCode,
            string documentType,
            string documentName,
            string fileType,
            string userId,
            string file,
            string odometer,
            string ecuDiogenesName
        )
        {
            // IsNullOrWhiteSpace treats null and blank alike, so the inner test tells them apart.
            // Null gives PropertyErrorType.IsNull, while an empty or whitespace-only value such as
            // "   " gives IsEmpty. The same pattern repeats for each required field below.
            if (string.IsNullOrWhiteSpace(vin))
            {
                if (vin == null)
                {
                    throw new GarritecDocInputException(
                        "vin is a required property for GarritecDocInputDto and cannot be null",
                        "VIN",
                        PropertyErrorType.IsNull
                    );
                }
                // Reports the field as "VIN", while the later checks use nameof, which yields the
                // property names.
                throw new GarritecDocInputException(
                    "vin is a required property for GarritecDocInputDto and cannot be empty",
                    "VIN",
                    PropertyErrorType.IsEmpty
                );
            }
            Vin = vin;

            // Runs only after the VIN has passed, so when both are blank the exception names the
            // VIN.
            if (string.IsNullOrWhiteSpace(dealerCode))
            {
                if (dealerCode == null)
                {
                    throw new GarritecDocInputException(
                        "dealerCode is a required property for GarritecDocInputDto and cannot be null",
                        nameof(DealerCode),
                        PropertyErrorType.IsNull
                    );
                }
                throw new GarritecDocInputException(
                    "dealerCode is a required property for GarritecDocInputDto and cannot be empty",
                    nameof(DealerCode),
                    PropertyErrorType.IsEmpty
                );
            }
            DealerCode = dealerCode;

            // document type
            if (string.IsNullOrWhiteSpace(documentType))
            {
                if (documentType == null)
                {
                    throw new GarritecDocInputException(
                        "documentType is a required property for GarritecDocInputDto and cannot be null",
                        nameof(DocumentType),
                        PropertyErrorType.IsNull
                    );
                }
                throw new GarritecDocInputException(
                    "documentType is a required property for GarritecDocInputDto and cannot be empty",
                    nameof(DocumentType),
                    PropertyErrorType.IsEmpty
                );
            }
            DocumentType = documentType;

            // document name
            if (string.IsNullOrWhiteSpace(documentName))
            {
                if (documentName == null)
                {
                    throw new GarritecDocInputException(
                        "documentName is a required property for GarritecDocInputDto and cannot be null",
                        nameof(DocumentName),
                        PropertyErrorType.IsNull
                    );
                }
                throw new GarritecDocInputException(
                    "documentName is a required property for GarritecDocInputDto and cannot be empty",
                    nameof(DocumentName),
                    PropertyErrorType.IsEmpty
                );
            }
            DocumentName = documentName;

            // file type
            if (string.IsNullOrWhiteSpace(fileType))
            {
                if (fileType == null)
                {
                    throw new GarritecDocInputException(
                        "fileType is a required property for GarritecDocInputDto and cannot be null",
                        nameof(FileType),
                        PropertyErrorType.IsNull
                    );
                }
                throw new GarritecDocInputException(
                    "fileType is a required property for GarritecDocInputDto and cannot be empty",
                    nameof(FileType),
                    PropertyErrorType.IsEmpty
                );
            }
            FileType = fileType;

            // userId
            if (string.IsNullOrWhiteSpace(userId))
            {
                if (userId == null)
                {
                    throw new GarritecDocInputException(
                        "userId is a required property for GarritecDocInput and cannot be null",
                        nameof(UserId),
                        PropertyErrorType.IsNull
                    );
                }
                throw new GarritecDocInputException(
                    "userId is a required property for GarritecDocInput and cannot be empty",
                    nameof(UserId),
                    PropertyErrorType.IsEmpty
                );
            }
            UserId = userId;

            // file (base 64 document)
            if (string.IsNullOrWhiteSpace(file))
            {
                if (file == null)
                {
                    throw new GarritecDocInputException(
                        "file is a required property for GarritecDocInputDto and cannot be null",
                        nameof(File),
                        PropertyErrorType.IsNull
                    );
                }
                throw new GarritecDocInputException(
                    "file is a required property for GarritecDocInputDto and cannot be empty",
                    nameof(File),
                    PropertyErrorType.IsEmpty
                );
            }
            // Only the presence of the file is checked; its content is not decoded here.
            File = file;

            // A null, empty or whitespace-only value leaves EcuDiogenesName null. A 42-character
            // name keeps its first 30 characters, and a name of 30 or fewer is kept as given.
            if (!string.IsNullOrWhiteSpace(ecuDiogenesName))
            {
                if (ecuDiogenesName.Length > 30)
                {
                    EcuDiogenesName = ecuDiogenesName.Substring(0, 30);
                }
                else
                {
                    EcuDiogenesName = ecuDiogenesName;
                }
            }

            // Handled like the ECU name but capped at 15 characters, so "1234567890123456 km"
            // becomes "123456789012345". The length counts characters as given, so surrounding
            // spaces are kept and count toward the limit.
            if (!string.IsNullOrWhiteSpace(odometer))
            {
                if (odometer.Length > 15)
                {
                    Odometer = odometer.Substring(0, 15);
                }
                else
                {
                    Odometer = odometer;
                }
            }
        }

        /// <summary>
        /// The setters are public, so the checks and length limits in the constructor apply only to
        /// values passed to it.
        /// </summary>
        public string DealerCode { get; set; }
        public string DocumentName { get; set; }
        public string DocumentType { get; set; }
        /// <summary>
        /// At most 30 characters, or null, when set through the constructor.
        /// </summary>
        public string EcuDiogenesName { get; set; }

        /// <summary>
        /// Base 64 encoded binary file
        /// </summary>
        public string File { get; set; }

        public string FileType { get; set; }
        /// <summary>
        /// At most 15 characters, or null, when set through the constructor.
        /// </summary>
        public string Odometer { get; set; }
        public string UserId { get; set; }
        public string Vin { get; set; }

        public bool Equals(GarritecDocInputDto input)
        {
            if (input == null)
            {
                return false;
            }

            // Each property pair matches when both are null or the strings are equal by ordinal
            // comparison; UserId is not among the compared properties.
            return
                (
                    Vin == input.Vin ||
                    Vin != null &&
                    Vin.Equals(input.Vin)
                ) &&
                (
                    DealerCode == input.DealerCode ||
                    DealerCode != null &&
                    DealerCode.Equals(input.DealerCode)
                ) &&
                (
                    DocumentType == input.DocumentType ||
                    DocumentType != null &&
                    DocumentType.Equals(input.DocumentType)
                ) &&
                (
                    DocumentName == input.DocumentName ||
                    DocumentName != null &&
                    DocumentName.Equals(input.DocumentName)
                ) &&
                (
                    FileType == input.FileType ||
                    FileType != null &&
                    FileType.Equals(input.FileType)
                ) &&
                (
                    EcuDiogenesName == input.EcuDiogenesName ||
                    EcuDiogenesName != null &&
                    EcuDiogenesName.Equals(input.EcuDiogenesName)
                ) &&
                (
                    Odometer == input.Odometer ||
                    Odometer != null &&
                    Odometer.Equals(input.Odometer)
                ) &&
                (
                    File == input.File ||
                    File != null &&
                    File.Equals(input.File)
                );
        }

        public override bool Equals(object input)
        {
            // A null argument or any other type becomes null through the as cast and so compares
            // unequal.
            return Equals(input as GarritecDocInputDto);
        }

        public override int GetHashCode()
        {
            // Starts from the base hash of this instance, then folds in each non-null property in
            // the order listed as hash * 59 + that property's hash; a null property leaves the
            // running value unchanged.
            var hashCode = base.GetHashCode();

            if (Vin != null)
            {
                hashCode = hashCode * 59 + Vin.GetHashCode();
            }

            if (DealerCode != null)
            {
                hashCode = hashCode * 59 + DealerCode.GetHashCode();
            }

            if (DocumentType != null)
            {
                hashCode = hashCode * 59 + DocumentType.GetHashCode();
            }

            if (DocumentName != null)
            {
                hashCode = hashCode * 59 + DocumentName.GetHashCode();
            }

            if (FileType != null)
            {
                hashCode = hashCode * 59 + FileType.GetHashCode();
            }

            if (UserId != null)
            {
                hashCode = hashCode * 59 + UserId.GetHashCode();
            }

            if (File != null)
            {
                hashCode = hashCode * 59 + File.GetHashCode();
            }

            if (EcuDiogenesName != null)
            {
                hashCode = hashCode * 59 + EcuDiogenesName.GetHashCode();
            }

            if (Odometer != null)
            {
                hashCode = hashCode * 59 + Odometer.GetHashCode();
            }

            return hashCode;
        }

        /// <summary>
        /// Lists each property on its own line but cuts the file down to a short prefix followed by
        /// " (...)", so a large base 64 payload is never printed in full.
        /// </summary>
        public string ToPrintableString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("class GarritecDocInputDto {");
            sb.AppendLine("  Vin: " + Vin);
            sb.AppendLine("  DealerCode: " + DealerCode);
            sb.AppendLine("  DocumentType: " + DocumentType);
            sb.AppendLine("  DocumentName: " + DocumentName);
            sb.AppendLine("  FileType: " + FileType);
            sb.AppendLine("  UserId: " + UserId);
            sb.AppendLine("  EcuDiogenesName: " + EcuDiogenesName);
            sb.AppendLine("  Odometer: " + Odometer);
            // Math.Min keeps Substring in range, so a 4-character file is printed whole and a
            // 2000-character one as its first 10 characters. Substring is called on File directly,
            // which the constructor leaves non-null.
            var subset = File.Substring(0, Math.Min(10, File.Length));
            sb.AppendLine("  File: " + subset + " (...)");
            sb.AppendLine("}");

            return sb.ToString();
        }

        /// <summary>
        /// Passes on whatever BaseValidate yields, which is nothing, so every input rule lives in
        /// the constructor.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            foreach (var returnValue in BaseValidate(validationContext))
            {
                yield return returnValue;
            }
        }

        /// <summary>
        /// Protected so a derived class can call it; yields no results.
        /// </summary>
        protected IEnumerable<ValidationResult> BaseValidate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
