/*
 * Holds a settings record for PDF output: folder sub-levels, file naming, paper printer and duplex
 * choice, cloud service, automatic save, print and upload flags, and tooltip options. Every value
 * enters through the constructor. Id, LastModified and ReducePdfFileList then stay fixed, and each
 * other value changes only through its own Update method. Equals compares all twenty stored
 * values, three computed properties derive from the folder levels and the file name scheme, and
 * ToString lists each stored value on its own line.
 */
using System;
using System.Text;
using PdfCenter.Domain.Model.Enum;

namespace PdfCenter.Domain.Model;

public class UserSettingsModel : IEquatable<UserSettingsModel>
{
  /// <summary>
  /// Copies each argument into its property without checks, so null strings, any enum value and any
  /// int duration, zero or negative included, are kept as given.
  /// </summary>
  public UserSettingsModel(int id, DateTime lastModified, FolderLevelOptions pdfOutputPathSubLevelOne,
    FolderLevelOptions pdfOutputPathSubLevelTwo, FolderLevelOptions pdfOutputPathSubLevelThree,
    string defaultPaperPrinter, DuplexMode duplexModeForVeryPdf, bool isAutoPaperPrintReceivedDocument,
    bool isAutoSaveReceivedDocument, bool isAutoUploadReceivedDocument, bool isDuplexModeForVeryPdf,
    string pdfOutputPath, CloudService cloudService, bool reducePdfFileList,
    bool setDiagnosisPdfPrinterAsDefaultPrinter, bool showTooltipOnAutoSaveReceivedDocument,
    bool showTooltipOnAutoUploadReceivedDocument, int tooltipOnAutoSaveReceivedDocumentDuration,
    int tooltipOnAutoUploadReceivedDocumentDuration, FileNameStructure pdfOutputFileNameStructure)
  {
    Id = id;
    LastModified = lastModified;
    PdfOutputPathSubLevelOne = pdfOutputPathSubLevelOne;
    PdfOutputPathSubLevelTwo = pdfOutputPathSubLevelTwo;
    PdfOutputPathSubLevelThree = pdfOutputPathSubLevelThree;
    DefaultPaperPrinter = defaultPaperPrinter;
    DuplexModeForVeryPdf = duplexModeForVeryPdf;
    IsAutoPaperPrintReceivedDocument = isAutoPaperPrintReceivedDocument;
    IsAutoSaveReceivedDocument = isAutoSaveReceivedDocument;
    IsAutoUploadReceivedDocument = isAutoUploadReceivedDocument;
    IsDuplexModeForVeryPdf = isDuplexModeForVeryPdf;
    PdfOutputPath = pdfOutputPath;
    CloudService = cloudService;
    ReducePdfFileList = reducePdfFileList;
    SetDiagnosisPdfPrinterAsDefaultPrinter = setDiagnosisPdfPrinterAsDefaultPrinter;
    ShowTooltipOnAutoSaveReceivedDocument = showTooltipOnAutoSaveReceivedDocument;
    ShowTooltipOnAutoUploadReceivedDocument = showTooltipOnAutoUploadReceivedDocument;
    TooltipOnAutoSaveReceivedDocumentDuration = tooltipOnAutoSaveReceivedDocumentDuration;
    TooltipOnAutoUploadReceivedDocumentDuration = tooltipOnAutoUploadReceivedDocumentDuration;
    PdfOutputFileNameStructure = pdfOutputFileNameStructure;
  }

  /// <summary>
  /// Returns false for null. Otherwise it ANDs the equality of all twenty stored values, so a
  /// single difference, including Id or LastModified, makes two models unequal; for example,
  /// identical choices saved at different times compare false. Strings use the static
  /// string.Equals, which is ordinal and case-sensitive and treats two nulls as equal.
  /// </summary>
  public bool Equals(UserSettingsModel other)
  {
    // Checked first so that the member reads below never run against a null reference.
    if (other == null)
      return false;

    // DateTime.Equals compares ticks only, so two LastModified values with the same ticks but a
    // different Kind count as equal.
    return this.Id.Equals(other.Id) &&
           this.LastModified.Equals(other.LastModified) &&
           this.SetDiagnosisPdfPrinterAsDefaultPrinter.Equals(other.SetDiagnosisPdfPrinterAsDefaultPrinter) &&
           string.Equals(this.PdfOutputPath, other.PdfOutputPath) &&
           this.PdfOutputPathSubLevelOne.Equals(other.PdfOutputPathSubLevelOne) &&
           this.PdfOutputPathSubLevelTwo.Equals(other.PdfOutputPathSubLevelTwo) &&
           this.PdfOutputPathSubLevelThree.Equals(other.PdfOutputPathSubLevelThree) &&
           this.PdfOutputFileNameStructure.Equals(other.PdfOutputFileNameStructure) &&
           this.ReducePdfFileList.Equals(other.ReducePdfFileList) &&
           this.IsAutoSaveReceivedDocument.Equals(other.IsAutoSaveReceivedDocument) &&
           this.ShowTooltipOnAutoSaveReceivedDocument.Equals(other.ShowTooltipOnAutoSaveReceivedDocument) &&
           this.TooltipOnAutoSaveReceivedDocumentDuration.Equals(other.TooltipOnAutoSaveReceivedDocumentDuration) &&
           string.Equals(this.DefaultPaperPrinter, other.DefaultPaperPrinter) &&
           this.IsAutoPaperPrintReceivedDocument.Equals(other.IsAutoPaperPrintReceivedDocument) &&
           this.IsDuplexModeForVeryPdf.Equals(other.IsDuplexModeForVeryPdf) &&
           this.DuplexModeForVeryPdf.Equals(other.DuplexModeForVeryPdf) &&
           this.CloudService.Equals(other.CloudService) &&
           this.IsAutoUploadReceivedDocument.Equals(other.IsAutoUploadReceivedDocument) &&
           this.ShowTooltipOnAutoUploadReceivedDocument.Equals(other.ShowTooltipOnAutoUploadReceivedDocument) &&
           this.TooltipOnAutoUploadReceivedDocumentDuration.Equals(other.TooltipOnAutoUploadReceivedDocumentDuration);
  }

  public CloudService CloudService { get; private set; }

  public string DefaultPaperPrinter { get; private set; }

  public DuplexMode DuplexModeForVeryPdf { get; private set; }

  /// <summary>
  /// Set once by the constructor; there is no Update method for it.
  /// </summary>
  public int Id { get; }

  public bool IsAutoPaperPrintReceivedDocument { get; private set; }

  public bool IsAutoSaveReceivedDocument { get; private set; }

  public bool IsAutoUploadReceivedDocument { get; private set; }
  public bool IsDuplexModeForVeryPdf { get; private set; }

  /// <summary>
  /// Also constructor-only, and no Update method in this type changes it, so edits keep the
  /// original timestamp.
  /// </summary>
  public DateTime LastModified { get; }

  public FileNameStructure PdfOutputFileNameStructure { get; private set; }

  public string PdfOutputPath { get; private set; }

  public FolderLevelOptions PdfOutputPathSubLevelOne { get; private set; }

  public FolderLevelOptions PdfOutputPathSubLevelThree { get; private set; }

  public FolderLevelOptions PdfOutputPathSubLevelTwo { get; private set; }

  /// <summary>
  /// Get-only, unlike every other flag, so changing it needs a new model; Equals and ToString still
  /// include it.
  /// </summary>
  public bool ReducePdfFileList { get; }

  public void UpdateCloudService(CloudService newService)
  {
    this.CloudService = newService;
  }

  /// <summary>
  /// Maps null to an empty string, so after this call DefaultPaperPrinter is never null; any other
  /// string, empty or whitespace, is stored unchanged. The constructor does no such mapping, so a
  /// model built with null and an otherwise equal one updated with null compare unequal, null
  /// against "".
  /// </summary>
  public void UpdateDefaultPaperPrinter(string newName)
  {
    if (newName == null)
      this.DefaultPaperPrinter = string.Empty;
    else
      this.DefaultPaperPrinter = newName;
  }

  /// <summary>
  /// Stores the mode without reading IsDuplexModeForVeryPdf, so a mode other than None can sit
  /// beside a false flag when it is set through this method.
  /// </summary>
  public void UpdateDuplexModeForVeryPdf(DuplexMode newMode)
  {
    this.DuplexModeForVeryPdf = newMode;
  }

  public void UpdateIsAutoPaperPrintReceivedDocument(bool newValue)
  {
    this.IsAutoPaperPrintReceivedDocument = newValue;
  }

  public void UpdateIsAutoSaveReceivedDocument(bool newValue)
  {
    this.IsAutoSaveReceivedDocument = newValue;
  }

  public void UpdateIsAutoUploadReceivedDocument(bool newValue)
  {
    this.IsAutoUploadReceivedDocument = newValue;
  }

  /// <summary>
  /// Turning the flag off also forces the mode to None. Turning it on leaves the current mode as it
  /// is, so callers set the wanted mode separately.
  /// </summary>
  public void UpdateIsDuplexModeForVeryPdf(bool newValue)
  {
    this.IsDuplexModeForVeryPdf = newValue;

    // Example: with the flag true and mode Horizontal, a call with false leaves the flag false and
    // the mode None; a later call with true keeps None, so Horizontal is not restored.
    if (!this.IsDuplexModeForVeryPdf)
      this.DuplexModeForVeryPdf = DuplexMode.None;
  }

  public void UpdatePdfOutputFileNameStructure(FileNameStructure newValue)
  {
    this.PdfOutputFileNameStructure = newValue;
  }

  /// <summary>
  /// Stored as given, null or empty included, with no path checks or trimming.
  /// </summary>
  public void UpdatePdfOutputPath(string newPath)
  {
    this.PdfOutputPath = newPath;
  }

  /// <summary>
  /// Each sub-level update stores any FolderLevelOptions value on its own; nothing stops two levels
  /// from holding the same option, and the Contains properties see the change on their next read.
  /// </summary>
  public void UpdatePdfOutputPathSubLevelOne(FolderLevelOptions newOption)
  {
    this.PdfOutputPathSubLevelOne = newOption;
  }

  public void UpdatePdfOutputPathSubLevelThree(FolderLevelOptions newOption)
  {
    this.PdfOutputPathSubLevelThree = newOption;
  }

  public void UpdatePdfOutputPathSubLevelTwo(FolderLevelOptions newOption)
  {
    this.PdfOutputPathSubLevelTwo = newOption;
  }

  public void UpdateSetDiagnosisPdfPrinterAsDefaultPrinter(bool newValue)
  {
    this.SetDiagnosisPdfPrinterAsDefaultPrinter = newValue;
  }

  public bool SetDiagnosisPdfPrinterAsDefaultPrinter { get; private set; }

  public bool ShowTooltipOnAutoSaveReceivedDocument { get; private set; }

  public void UpdateShowTooltipOnAutoSaveReceivedDocument(bool newValue)
  {
    this.ShowTooltipOnAutoSaveReceivedDocument = newValue;
  }

  public bool ShowTooltipOnAutoUploadReceivedDocument { get; private set; }

  public void UpdateShowTooltipOnAutoUploadReceivedDocument(bool newValue)
  {
    this.ShowTooltipOnAutoUploadReceivedDocument = newValue;
  }

  /// <summary>
  /// No range check here or in the constructor, so zero and negative durations are stored.
  /// </summary>
  public int TooltipOnAutoSaveReceivedDocumentDuration { get; private set; }

  public void UpdateTooltipOnAutoSaveReceivedDocumentDuration(int newDuration)
  {
    this.TooltipOnAutoSaveReceivedDocumentDuration = newDuration;
  }

  /// <summary>
  /// Same rule as the save duration: any int is stored unchanged.
  /// </summary>
  public int TooltipOnAutoUploadReceivedDocumentDuration { get; private set; }

  public void UpdateTooltipOnAutoUploadReceivedDocumentDuration(int newDuration)
  {
    this.TooltipOnAutoUploadReceivedDocumentDuration = newDuration;
  }

  /// <summary>
  /// Computed on each read, not stored: true when any of the three sub-levels is VehicleId or
  /// VehicleIdAsPart. Example: Date, VehicleIdAsPart, Nothing gives true; Date, OrderNumber,
  /// Nothing gives false.
  /// </summary>
  public bool FolderStructureContainsVehicleId
  {
    get
    {
      return this.PdfOutputPathSubLevelOne == FolderLevelOptions.VehicleId ||
             this.PdfOutputPathSubLevelOne == FolderLevelOptions.VehicleIdAsPart ||
             this.PdfOutputPathSubLevelTwo == FolderLevelOptions.VehicleId ||
             this.PdfOutputPathSubLevelTwo == FolderLevelOptions.VehicleIdAsPart ||
             this.PdfOutputPathSubLevelThree == FolderLevelOptions.VehicleId ||
             this.PdfOutputPathSubLevelThree == FolderLevelOptions.VehicleIdAsPart;
    }
  }

  /// <summary>
  /// Same scan for OrderNumber or OrderNumberAsPart. It is independent of the vehicle id check, so
  /// the levels VehicleId, OrderNumber, Nothing make both properties true.
  /// </summary>
  public bool FolderStructureContainsOrderNumber
  {
    get
    {
      return this.PdfOutputPathSubLevelOne == FolderLevelOptions.OrderNumber ||
             this.PdfOutputPathSubLevelOne == FolderLevelOptions.OrderNumberAsPart ||
             this.PdfOutputPathSubLevelTwo == FolderLevelOptions.OrderNumber ||
             this.PdfOutputPathSubLevelTwo == FolderLevelOptions.OrderNumberAsPart ||
             this.PdfOutputPathSubLevelThree == FolderLevelOptions.OrderNumber ||
             this.PdfOutputPathSubLevelThree == FolderLevelOptions.OrderNumberAsPart;
    }
  }

  /// <summary>
  /// True only for the prefix and postfix schemes; OriginalNameOnly and Freestyle give false.
  /// </summary>
  public bool FileNameStructureContainsOrderNumber
  {
    get
    {
      return this.PdfOutputFileNameStructure == FileNameStructure.OrderNumberAsPrefix ||
             this.PdfOutputFileNameStructure == FileNameStructure.OrderNumberAsPostfix;
    }
  }
  
  /// <summary>
  /// Writes a header line, one "  Name: value" line for each of the twenty stored values, and a
  /// closing brace line, so the text ends with a newline. LastModified uses the "G" pattern of the
  /// current culture, enums use "F", which prints the member name for a defined value, and bools
  /// print True or False. A null DefaultPaperPrinter or PdfOutputPath leaves just "  Name: "
  /// because AppendLine(null) adds only the line break.
  /// </summary>
  public override string ToString()
  {
    var output = new StringBuilder();
    output.AppendLine("class UserSettingsModel {");
    output.Append("  Id: ").AppendLine(Id.ToString());
    output.Append("  LastModified: ").AppendLine(LastModified.ToString("G"));
    output.Append("  PdfOutputPathSubLevelOne: ").AppendLine(PdfOutputPathSubLevelOne.ToString("F"));
    output.Append("  PdfOutputPathSubLevelTwo: ").AppendLine(PdfOutputPathSubLevelTwo.ToString("F"));
    output.Append("  PdfOutputPathSubLevelThree: ").AppendLine(PdfOutputPathSubLevelThree.ToString("F"));
    output.Append("  DefaultPaperPrinter: ").AppendLine(DefaultPaperPrinter);
    output.Append("  DuplexModeForVeryPdf: ").AppendLine(DuplexModeForVeryPdf.ToString("F"));
    output.Append("  IsAutoPaperPrintReceivedDocument: ").AppendLine(IsAutoPaperPrintReceivedDocument.ToString());
    output.Append("  IsAutoSaveReceivedDocument: ").AppendLine(IsAutoSaveReceivedDocument.ToString());
    output.Append("  IsAutoUploadReceivedDocument: ").AppendLine(IsAutoUploadReceivedDocument.ToString());
    output.Append("  IsDuplexModeForVeryPdf: ").AppendLine(IsDuplexModeForVeryPdf.ToString());
    output.Append("  PdfOutputPath: ").AppendLine(PdfOutputPath);
    output.Append("  CloudService: ").AppendLine(CloudService.ToString("F"));
    output.Append("  ReducePdfFileList: ").AppendLine(ReducePdfFileList.ToString());
    output.Append("  SetDiagnosisPdfPrinterAsDefaultPrinter: ").AppendLine(SetDiagnosisPdfPrinterAsDefaultPrinter.ToString());
    output.Append("  ShowTooltipOnAutoSaveReceivedDocument: ").AppendLine(ShowTooltipOnAutoSaveReceivedDocument.ToString());
    output.Append("  ShowTooltipOnAutoUploadReceivedDocument: ").AppendLine(ShowTooltipOnAutoUploadReceivedDocument.ToString());
    output.Append("  TooltipOnAutoSaveReceivedDocumentDuration: ").AppendLine(TooltipOnAutoSaveReceivedDocumentDuration.ToString());
    output.Append("  TooltipOnAutoUploadReceivedDocumentDuration: ").AppendLine(TooltipOnAutoUploadReceivedDocumentDuration.ToString());
    output.Append("  PdfOutputFileNameStructure: ").AppendLine(PdfOutputFileNameStructure.ToString("F"));
    output.AppendLine("}");
    return output.ToString();
  }
}
