/*
 * Builds the upload DTO for the document service from a BaseFileModel and the path of the document
 * on disk. FromModel copies the vehicle, dealer, extension, odometer and ECU fields and
 * upper-cases the source application enum name. It fixes the user id, reads the file as base64
 * through IPdfConverter and gives the file name a time-based hex suffix.
 */
namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Mapper
{
    using System;
    using System.Text.RegularExpressions;
    using DataTransferObjects;
    using PdfCenter.Domain;
    using PdfCenter.Domain.Model;
    using Shared;

    public class GarritecDocInputMapper : IGarritecDocInputMapper
    {
        private const string PdfExtension = ".pdf";
        private readonly long _offsetTicks;
        private readonly IPdfConverter _pdfConverter;

        public GarritecDocInputMapper(IPdfConverter pdfConverter)
        {
            _pdfConverter = pdfConverter;
            // Reference point for the suffix, taken in local time once per mapper instance.
            _offsetTicks = new DateTime(2023, 01, 01).Ticks;
        }

        public GarritecDocInputDto FromModel(BaseFileModel model, string documentLocation)
        {
            return new GarritecDocInputDto(
                model.VehicleId,
                model.DealerCode,
                model.SourceApplication.ToString("G").ToUpperInvariant(),
                GetUniqueFileName(model.Filename),
                model.FileExtension,
                "R0000",
                _pdfConverter.ConvertToBase64String(documentLocation),
                model.Odometer,
                model.EcuDiogenesName);
        }

        /// <summary>
        /// Null or whitespace names come back unchanged. A name without ".pdf" in any case also
        /// comes back unchanged, because Replace finds nothing. Every occurrence of ".pdf", in any
        /// case, gets the suffix.
        /// </summary>
        private string GetUniqueFileName(string originalFileName)
        {
            if (string.IsNullOrWhiteSpace(originalFileName))
            {
                return originalFileName;
            }

            // Elapsed ticks since the reference point, written as hex: one second after it is
            // 10,000,000 ticks, or "989680", so "report.pdf" becomes "report 989680.pdf".
            var uniquePart = (DateTime.Now.Ticks - _offsetTicks).ToString("x");
            var replaceValue = " " + uniquePart + PdfExtension;
            return Regex.Replace(originalFileName, Regex.Escape(PdfExtension), replaceValue, RegexOptions.IgnoreCase);
        }
    }
}
