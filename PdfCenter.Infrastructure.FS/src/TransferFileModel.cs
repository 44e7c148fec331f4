/*
 * Immutable record of a file being transferred: its name, vehicle id, received date, source path
 * and working path, all set once in the constructor.
 */
using PdfCenter.Domain.Model;
using System;

namespace PdfCenter.Infrastructure.FS
{
    public class TransferFileModel : ITransferableFile
    {
        /// <summary>
        /// The fin argument becomes VehicleId, and createDateTime becomes ReceivedDate.
        /// </summary>
        public TransferFileModel(string filename, string fin,
                                 DateTime createDateTime,
                                 string sourcePath,
                                 string workingPath)
        {
            Filename = filename;
            VehicleId = fin;
            ReceivedDate = createDateTime;
            SourcePath = sourcePath;
            WorkingPath = workingPath;
        }

        public string Filename { get; }

        public DateTime ReceivedDate { get; }

        public string SourcePath { get; }

        public string VehicleId { get; }

        public string WorkingPath { get; }
    }
}
