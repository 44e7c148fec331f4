/*
 * Holds the properties of a document as it arrives, as a plain mutable object with public setters
 * and no validation. Besides the data, it can read the source file's last write time from disk and
 * render itself as an indented, multi-line listing of its properties.
 */
namespace PdfCenter.Domain.Model;

using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using PdfCenter.Domain.Model.Enum;

public class IncomingDocumentModel
{
    public string FileExtension { get; set; }

    public string Filename { get; set; }

    public DateTime ReceivedDate { get; set; }

    public string SourcePath { get; set; }

    public string WorkingPath { get; set; }

    /// <summary>
    /// Null means the flag was not given; ToString prints the two overwrite flags only when they
    /// hold a value.
    /// </summary>
    public bool? OverwritePrintSetting { get; set; }

    /// <summary>
    /// Gets or sets a value saying whether the overwrite save settings flag has been specified or not.
    /// This overrides the save setting for a specific context.
    /// </summary>
    public bool? OverwriteSaveSetting { get; set; }

    public string Brand { get; set; }

    public string DealerCode { get; set; }

    public DiagnosisFileType DiagnosisFileType { get; set; }

    public string EcuDiogenesName { get; set; }

    public string ModelList { get; set; }

    public string ModelRangeName { get; set; }

    public string Odometer { get; set; }

    public string OrderNumber { get; set; }

    public DiagnosisFileSourceApplication SourceApplication { get; set; }

    public string UserInput { get; set; }

    public string VehicleId { get; set; }

    /// <summary>
    ///     Returns the LastWriteTime of SourceFile.
    /// </summary>
    /// <returns>LastWriteTime of SourceFile.</returns>
    public DateTime GetSourceFileLastWriteTime()
    {
        // Reads the time from the file system on every call, with no existence check or catch; a
        // null SourcePath makes the FileInfo constructor throw.
        FileInfo info = new FileInfo(this.SourcePath);
        return info.LastWriteTime;
    }

    /// <summary>
    ///     Returns a String representation of the incoming document model.
    /// </summary>
    /// <returns>Multi-line string listing the properties of the model.</returns>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();

        builder.Append("class ").Append(nameof(IncomingDocumentModel)).AppendLine("{");
        builder.Append("   ").Append(nameof(this.FileExtension)).Append(": ").AppendLine(this.FileExtension);
        builder.Append("   ").Append(nameof(this.Filename)).Append(": ").AppendLine(this.Filename);
        // ReceivedDate uses the round-trip "O" format, so its kind and full precision appear in
        // the output.
        builder.Append("   ").Append(nameof(this.ReceivedDate)).Append(": ").AppendLine(this.ReceivedDate.ToString("O"));
        builder.Append("   ").Append(nameof(this.SourcePath)).Append(": ").AppendLine(this.SourcePath);
        builder.Append("   ").Append(nameof(this.WorkingPath)).Append(": ").AppendLine(this.WorkingPath);
        builder.Append("   ").Append(nameof(this.Brand)).Append(": ").AppendLine(this.Brand);
        builder.Append("   ").Append(nameof(this.DealerCode)).Append(": ").AppendLine(this.DealerCode);
        // Enum.GetName returns null for a value with no named member, which AppendLine writes as
        // an empty value, just as it does for null string properties.
        builder.Append("   ").Append(nameof(this.DiagnosisFileType)).Append(": ").AppendLine(System.Enum.GetName(typeof(DiagnosisFileType), this.DiagnosisFileType));
        builder.Append("   ").Append(nameof(this.EcuDiogenesName)).Append(": ").AppendLine(this.EcuDiogenesName);
        builder.Append("   ").Append(nameof(this.ModelList)).Append(": ").AppendLine(this.ModelList);
        builder.Append("   ").Append(nameof(this.ModelRangeName)).Append(": ").AppendLine(this.ModelRangeName);
        builder.Append("   ").Append(nameof(this.OrderNumber)).Append(": ").AppendLine(this.OrderNumber);
        builder.Append("   ").Append(nameof(this.Odometer)).Append(": ").AppendLine(this.Odometer);
        builder.Append("   ").Append(nameof(this.SourceApplication)).Append(": ").AppendLine(System.Enum.GetName(typeof(DiagnosisFileSourceApplication), this.SourceApplication));
        builder.Append("   ").Append(nameof(this.UserInput)).Append(": ").AppendLine(this.UserInput);
        builder.Append("   ").Append(nameof(this.VehicleId)).Append(": ").AppendLine(this.VehicleId);
        if (this.OverwriteSaveSetting != null)
        {
            builder.Append("   ").Append(nameof(this.OverwriteSaveSetting)).Append(": ").AppendLine(this.OverwriteSaveSetting.ToString());
        }

        if (this.OverwritePrintSetting != null)
        {
            builder.Append("   ").Append(nameof(this.OverwritePrintSetting)).Append(": ").AppendLine(this.OverwritePrintSetting.ToString());
        }

        builder.AppendLine("}");

        return builder.ToString();
    }
}
