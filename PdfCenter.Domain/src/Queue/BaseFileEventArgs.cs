/*
 * Event data carrying a BaseFileModel together with a WithNotesException flag that defaults to
 * false.
 */
namespace PdfCenter.Domain.Queue;

using System;

using Model;

public class BaseFileEventArgs : EventArgs
{
    public BaseFileEventArgs(BaseFileModel baseFileModel, bool withNotesException = false)
    {
        this.BaseFileModel = baseFileModel;
        this.WithNotesException = withNotesException;
    }

    /// <summary>
    ///     Gets BaseFileModel.
    /// </summary>
    public BaseFileModel BaseFileModel { get; }

    public bool WithNotesException { get; }
}
