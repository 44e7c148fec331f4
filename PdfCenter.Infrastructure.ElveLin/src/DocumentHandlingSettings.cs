/*
 * Holds one JSON output instruction; properties stay null when the JSON leaves them out.
 */
namespace PdfCenter.Infrastructure.ElveLin
{
    public class DocumentHandlingSettings
    {
        public bool? GeneratePdf { get; set; }
        public string PdfFilename { get; set; }
        public bool? Print { get; set; }
        public bool? SetAsDefault { get; set; }
    }
}
