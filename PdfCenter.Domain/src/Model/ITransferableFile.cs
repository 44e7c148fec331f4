/*
 * Read-only view of a file: its name, received date, source and working paths, and vehicle id.
 */
using System;

namespace PdfCenter.Domain.Model;

public interface ITransferableFile
{
  string Filename { get; }

  DateTime ReceivedDate { get; }

  string SourcePath { get; }

  string VehicleId { get; }

  string WorkingPath { get; }
}
