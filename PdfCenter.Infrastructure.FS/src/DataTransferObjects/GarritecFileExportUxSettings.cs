/*
 * Data transfer object for four export choices: whether to generate a PDF and where to store it,
 * and whether to print and on which printer. The attributes give the properties camelCase names in
 * System.Text.Json, and the constructor sets all four.
 */
using System.Text.Json.Serialization;

namespace PdfCenter.Infrastructure.FS.DataTransferObjects
{
    public class GarritecFileExportUxSettings
    {
        public GarritecFileExportUxSettings(bool generatePdf, string pdfStorage, bool print, string printerName)
        {
            GeneratePdf = generatePdf;
            PdfStorage = pdfStorage;
            Print = print;
            PrinterName = printerName;
        }
        
        [JsonPropertyName("generatePdf")]
        public bool GeneratePdf { get; set; }
        
        [JsonPropertyName("pdfStorage")]
        public string PdfStorage { get; set; }
        
        [JsonPropertyName("print")]
        public bool Print { get; set; }
        
        [JsonPropertyName("printerName")]
        public string PrinterName { get; set; }
    }
}
