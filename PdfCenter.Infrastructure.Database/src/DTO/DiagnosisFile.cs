/*
 * Database record for one received diagnosis file: its paths, receipt time and source, vehicle and
 * dealer fields, and a state with a date for each of upload, save, print, collection and deletion,
 * plus child incidents and notes. ToString writes a multi-line dump of all of this for logging.
 * Each enum is named through Enum.GetName, which yields null for an undefined value, so that line
 * ends after its label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PdfCenter.Domain.Model.Enum;

namespace PdfCenter.Infrastructure.Database.DTO
{
    public class DiagnosisFile
    {
        public int Id { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("class DiagnosisFile {");
            
            sb.Append("  Id: ").AppendLine(Id.ToString());
            sb.Append("  Filename: ").AppendLine(Filename);
            sb.Append("  FileExtension: ").AppendLine(FileExtension);
            sb.Append("  SourcePath: ").AppendLine(SourcePath);
            sb.Append("  WorkingPath: ").AppendLine(WorkingPath);

            // The "g" pattern is the current culture's short date and time, so output differs
            // between machines; an unset date prints as DateTime.MinValue, 1/1/0001 12:00 AM in
            // en-US.
            sb.Append("  ReceivedDate: ").AppendLine(ReceivedDate.ToString("g"));
            sb.Append("  SourceApplication: ").AppendLine(Enum.GetName(typeof(DiagnosisFileSourceApplication), SourceApplication));
            
            sb.Append("  VehicleId: ").AppendLine(VehicleId);
            sb.Append("  OrderNumber: ").AppendLine(OrderNumber);
            sb.Append("  ModelRangeName: ").AppendLine(ModelRangeName);
            sb.Append("  Brand: ").AppendLine(Brand);
            sb.Append("  ModelList: ").AppendLine(ModelList);
            sb.Append("  RetailerId: ").AppendLine(RetailerId);
            sb.Append("  OutletId (GSSN-ID): ").AppendLine(OutletId);
            sb.Append("  DealerCode: ").AppendLine(DealerCode);

            sb.Append("  DiagnosisFileType: ").AppendLine(Enum.GetName(typeof(DiagnosisFileType), DiagnosisFileType));

            sb.Append("  UserInput: ").AppendLine(UserInput);
            sb.Append("  EcuDiogenesName: ").AppendLine(EcuDiogenesName);
            sb.Append("  Odometer: ").AppendLine(Odometer);
            
            sb.Append("  UploadTrigger: ").AppendLine(Enum.GetName(typeof(UploadTrigger), UploadTrigger));
            sb.Append("  UploadState: ").AppendLine(Enum.GetName(typeof(UploadState), UploadState));
            sb.Append("  UploadDate: ").AppendLine(UploadDate.ToString("g"));

            sb.Append("  SaveTrigger: ").AppendLine(Enum.GetName(typeof(SaveTrigger), SaveTrigger));
            sb.Append("  SavedState: ").AppendLine(Enum.GetName(typeof(SaveState), SavedState));
            sb.Append("  SavedDate: ").AppendLine(SavedDate.ToString("g"));
            sb.Append("  LastUsedFilename: ").AppendLine(LastUsedFilename);

            sb.Append("  PrintedState: ").AppendLine(Enum.GetName(typeof(PrintState), PrintedState));
            sb.Append("  PrintedDate: ").AppendLine(PrintedDate.ToString("g"));

            sb.Append("  CollectedState: ").AppendLine(Enum.GetName(typeof(CollectedState), CollectedState));
            sb.Append("  CollectedDate: ").AppendLine(CollectedDate.ToString("g"));

            // Deletion is a bool, not an enum state, so it prints as True or False.
            sb.Append("  DeletedState: ").AppendLine(DeletedState.ToString());
            sb.Append("  DeletedDate: ").AppendLine(DeletedDate.ToString("g"));

            sb.AppendLine("  Incidents: ");
            // Incidents and Notes are null unless loaded or assigned, so both are checked before
            // enumeration; an empty or null list leaves only the heading line.
            if (Incidents != null && Incidents.Any())
            {
                foreach (var incident in Incidents)
                {
                    sb.Append("    ID: ").AppendLine(incident.Id.ToString());
                    sb.Append("    FailureMessage: ").AppendLine(incident.FailureMessage);
                    sb.Append("    OccurredAt: ").AppendLine(incident.OccurredAt.ToString("g"));
                }
            }

            sb.AppendLine("  Notes: ");
            if (Notes != null && Notes.Any())
            {
                foreach (var note in Notes)
                {
                    sb.Append("    ID: ").AppendLine(note.Id.ToString());
                    // Only the length of each note is written, which keeps note text out of the
                    // dump.
                    sb.Append("    Content size: ").AppendLine((note.Content?.Length ?? 0).ToString());
                    sb.Append("    UpdatedAt: ").AppendLine(note.UpdatedAt.ToString("g"));
                }
            }

            sb.AppendLine("}");

            return sb.ToString();
        }

        /// <summary>
        /// Child rows that point back to this file through their DiagnosisFileId.
        /// </summary>
        public List<Incident> Incidents { get; set; }
        public List<Note> Notes { get; set; }

        public string FileExtension { get; set; }
        public string Filename { get; set; }
        public string LastUsedFilename { get; set; }
        public DateTime ReceivedDate { get; set; }
        public string SourcePath { get; set; }
        public string WorkingPath { get; set; }

        public string Brand { get; set; }
        public string DealerCode { get; set; }
        public DiagnosisFileType DiagnosisFileType { get; set; }
        public string EcuDiogenesName { get; set; }
        public string ModelList { get; set; }
        public string ModelRangeName { get; set; }
        public string Odometer { get; set; }
        public string OrderNumber { get; set; }
        public string OutletId { get; set; }
        public string RetailerId { get; set; }
        public DiagnosisFileSourceApplication SourceApplication { get; set; }
        public string UserInput { get; set; }
        public string VehicleId { get; set; }

        public DateTime CollectedDate { get; set; }
        public CollectedState CollectedState { get; set; }

        public DateTime DeletedDate { get; set; }
        /// <summary>
        /// Plain flag rather than an enum state, unlike upload, save, print and collection.
        /// </summary>
        public bool DeletedState { get; set; }

        public DateTime PrintedDate { get; set; }
        public PrintState PrintedState { get; set; }

        public DateTime SavedDate { get; set; }
        public SaveState SavedState { get; set; }

        public DateTime UploadDate { get; set; }
        public UploadState UploadState { get; set; }

        /// <summary>
        /// Triggers record what started a save or upload; ToString prints each one just before the
        /// matching state.
        /// </summary>
        public SaveTrigger SaveTrigger { get; set; }
        public UploadTrigger UploadTrigger { get; set; }
    }
}
