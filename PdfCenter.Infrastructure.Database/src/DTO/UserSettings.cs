/*
 * Holds the user's preferences for received documents: automatic printing with printer and duplex
 * choice, automatic saving with output path, three folder sub-levels and file name structure,
 * automatic upload with cloud service, and tooltip display for saves and uploads. ToString groups
 * these into print, save and upload sections for logging, separated by dashed lines.
 */
using System;
using System.Text;
using PdfCenter.Domain.Model.Enum;

namespace PdfCenter.Infrastructure.Database.DTO
{
    public class UserSettings
    {
        public CloudService CloudService { get; set; }
        public FolderSystemOptions DefaultFolderSystemOption { get; set; }
        public string DefaultPaperPrinter { get; set; }
        public DuplexMode DuplexModeForVeryPdf { get; set; }
        public int Id { get; set; }
        public bool IsAutoPaperPrintReceivedDocument { get; set; }
        public bool IsAutoSaveReceivedDocument { get; set; }
        public bool IsAutoUploadReceivedDocument { get; set; }
        /// <summary>
        /// Enable flag paired with DuplexModeForVeryPdf; ToString shows them as DuplexModeEnabled
        /// and DuplexMode.
        /// </summary>
        public bool IsDuplexModeForVeryPdf {get;set;}
        public DateTime LastModified { get; set; }
        public FileNameStructure PdfOutputFileNameStructure { get; set; }
        public string PdfOutputPath { get; set; }
        /// <summary>
        /// The sub-levels are declared one, three, two, but ToString lists them in the order one,
        /// two, three.
        /// </summary>
        public FolderLevelOptions PdfOutputPathSubLevelOne { get; set; }
        public FolderLevelOptions PdfOutputPathSubLevelThree { get; set; }
        public FolderLevelOptions PdfOutputPathSubLevelTwo { get; set; }
        public bool ReducePdfFileList { get; set; }
        public bool SetDiagnosisPdfPrinterAsDefaultPrinter { get; set; }
        public bool ShowTooltipOnAutoSaveReceivedDocument { get; set; }
        public bool ShowTooltipOnAutoUploadReceivedDocument { get; set; }
        /// <summary>
        /// Durations are plain ints; no unit or range is enforced here.
        /// </summary>
        public int TooltipOnAutoSaveReceivedDocumentDuration { get; set; }
        public int TooltipOnAutoUploadReceivedDocumentDuration { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Lines end with "\n" instead of AppendLine, so the line breaks do not depend on
            // Environment.NewLine, unlike DiagnosisFile.ToString.
            sb.Append("class UserSettings {\n");
            sb.Append("  ID: ").Append(Id).Append("\n");
            // Append(DateTime) uses the current culture's default date and time format.
            sb.Append("  LastModified: ").Append(LastModified).Append("\n");
            sb.Append("  SetDiagnosisPdfPrinterAsDefaultPrinter: ").Append(SetDiagnosisPdfPrinterAsDefaultPrinter).Append("\n");
            sb.Append("  --- ").Append("\n");
            sb.Append("  AutoPrintEnabled: ").Append(IsAutoPaperPrintReceivedDocument).Append("\n");
            sb.Append("  DefaultPaperPrinter: ").Append(DefaultPaperPrinter).Append("\n");
            sb.Append("  DuplexModeEnabled: ").Append(IsDuplexModeForVeryPdf).Append("\n");
            // An out-of-range enum value gives null from Enum.GetName, and appending null adds
            // nothing, so only the label remains.
            sb.Append("  DuplexMode: ").Append(Enum.GetName(typeof(DuplexMode), DuplexModeForVeryPdf)).Append("\n");
            sb.Append("  --- ").Append("\n");
            sb.Append("  AutoSaveEnabled: ").Append(IsAutoSaveReceivedDocument).Append("\n");
            sb.Append("  PdfOutputPath: ").Append(PdfOutputPath).Append("\n");
            sb.Append("  PdfOutputPathSubLevelOne: ").Append(Enum.GetName(typeof(FolderLevelOptions), PdfOutputPathSubLevelOne)).Append("\n");
            sb.Append("  PdfOutputPathSubLevelTwo: ").Append(Enum.GetName(typeof(FolderLevelOptions), PdfOutputPathSubLevelTwo)).Append("\n");
            sb.Append("  PdfOutputPathSubLevelThree: ").Append(Enum.GetName(typeof(FolderLevelOptions), PdfOutputPathSubLevelThree)).Append("\n");
            sb.Append("  PdfOutputFileNameStructure: ").Append(Enum.GetName(typeof(FileNameStructure), PdfOutputFileNameStructure)).Append("\n");
            sb.Append("  DefaultFolderSystemOption (HISTORIC): ").Append(Enum.GetName(typeof(FolderSystemOptions), DefaultFolderSystemOption)).Append("\n");
            // The save and upload sections reuse the labels ShowTooltip and TooltipDuration, so
            // only the enclosing section tells the two apart.
            sb.Append("  ShowTooltip: ").Append(ShowTooltipOnAutoSaveReceivedDocument).Append("\n");
            sb.Append("  TooltipDuration: ").Append(TooltipOnAutoSaveReceivedDocumentDuration).Append("\n");
            sb.Append("  --- ").Append("\n");
            sb.Append("  AutoUploadEnabled: ").Append(IsAutoUploadReceivedDocument).Append("\n");
            sb.Append("  CloudService: ").Append(Enum.GetName(typeof(CloudService), CloudService)).Append("\n");
            sb.Append("  ShowTooltip: ").Append(ShowTooltipOnAutoUploadReceivedDocument).Append("\n");
            sb.Append("  TooltipDuration: ").Append(TooltipOnAutoUploadReceivedDocumentDuration).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
    }
}
