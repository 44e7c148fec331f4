/*
 * Extends DiagnosisFileUpdatedEventArgs with a target path and an I/O failure flag; no incidents
 * are passed to the base, so Incidents stays null.
 */
namespace PdfCenter.Domain.Queue;

using System.Collections.Generic;

using Model;

public class FileSavedEventArgs : DiagnosisFileUpdatedEventArgs
{
    public FileSavedEventArgs(int id, string targetPath, bool withIoException, bool withNotesException)
        : base(id, withNotesException)
    {
        this.TargetPath     = targetPath;
        this.WithIoException = withIoException;
    }

    public string TargetPath { get; }

    public bool WithIoException { get; }
}
