/*
 * Failure record tied to one DiagnosisFile by DiagnosisFileId, holding which operation failed, its
 * message and when.
 */
using System;
using PdfCenter.Domain.Model.Enum;

namespace PdfCenter.Infrastructure.Database.DTO
{
    public class Incident
    {
        public DiagnosisFile DiagnosisFile { get; set; }
        public int DiagnosisFileId { get; set; }
        public FailedOperationType FailedOperationType { get; set; }
        public string FailureMessage { get; set; }
        public int Id { get; set; }
        public DateTime OccurredAt { get; set; }
    }
}
