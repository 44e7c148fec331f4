using PdfCenter.Domain;
using PdfCenter.Domain.Model.Enum;
using System.IO;

namespace PdfCenter.Infrastructure.FS
{
    /// <summary>
    /// Builds the output file name from the configured file name structure and an optional order
    /// number.
    /// </summary>
    public class TargetFileNameHelper
    {
        private readonly UserSettingsSingleton _userSettings;

        public TargetFileNameHelper(UserSettingsSingleton userSettings)
        {
            _userSettings = userSettings;
        }

        /// <summary>
        /// Example with separator "_", order "123456" and name "Abc20.pdf":
        /// OrderNumberAsPrefix gives "123456_Abc20.pdf", and
        /// OrderNumberAsPostfix gives "Abc20_123456.pdf".
        /// </summary>
        public string GetTargetFileName(string originalFilename, string freestyleFilename, string orderNumber, string separator, string extension = ".pdf")
        {
            // The freestyle name is used only with Freestyle and only when it is not
            // blank.
            var resultingFilename = _userSettings.CurrentSettings.PdfOutputFileNameStructure == FileNameStructure.Freestyle
                                && !string.IsNullOrWhiteSpace(freestyleFilename)
                                ? freestyleFilename
                                : originalFilename;

            //If there is no order number we don't have to apply it and return the filename
            if (string.IsNullOrEmpty(orderNumber))
            {
                return resultingFilename ?? "";
            }

            switch (_userSettings.CurrentSettings.PdfOutputFileNameStructure)
            {
                // OrderNumberAsPrefix
                // Abc20.pdf ==> 123456_Abc20.pdf
                case FileNameStructure.OrderNumberAsPrefix:
                    return orderNumber + separator + resultingFilename;

                // OrderNumberAsPostfix
                // Abc20.pdf ==> Abc20_123456.pdf
                case FileNameStructure.OrderNumberAsPostfix:
#pragma warning disable SG0019 // Path.Combine should be called instead of string concatenation
                    // The original extension is replaced by the extension parameter, ".pdf" unless
                    // given.
                    return Path.GetFileNameWithoutExtension(resultingFilename) + separator + orderNumber + extension;
#pragma warning restore SG0019 // Path.Combine should be called instead of string concatenation

                case FileNameStructure.OriginalNameOnly:
                case FileNameStructure.Freestyle:
                default:
                    return resultingFilename;
            }
        }
    }
}
