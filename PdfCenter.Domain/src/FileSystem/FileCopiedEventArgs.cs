/*
 * Event payload carrying one IncomingDocumentModel, set once in the constructor and read-only
 * afterwards; both IFileRepository events use it.
 */
using System;
using PdfCenter.Domain.Model;

namespace PdfCenter.Domain.FileSystem
{
  public class FileCopiedEventArgs : EventArgs
  {
    public FileCopiedEventArgs(IncomingDocumentModel incomingDocumentModel)
    {
      this.IncomingDocumentModel = incomingDocumentModel;
    }

    public IncomingDocumentModel IncomingDocumentModel { get; }
  }
}
