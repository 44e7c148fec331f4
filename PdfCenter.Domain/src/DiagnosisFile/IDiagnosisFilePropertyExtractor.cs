/*
 * Derives a file type, a source application, user input and a vehicle id from a file name, and a
 * print date from a path, taking only strings as input.
 */
using System;
using PdfCenter.Domain.Model.Enum;

namespace PdfCenter.Domain.DiagnosisFile;

public interface IDiagnosisFilePropertyExtractor
{
    DiagnosisFileType GetDiagnosisFileTypeFromFileName(string fileName);
    DateTime GetPrintDateFromPath(string path);
    DiagnosisFileSourceApplication GetSourceApplicationFromFileName(string fileName);
    string GetUserInputFromFileName(string filename);
    string GetVehicleIdFromFileName(string filename);
}
