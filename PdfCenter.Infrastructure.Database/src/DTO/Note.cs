/*
 * Free-text note tied to one DiagnosisFile by DiagnosisFileId, with its last update time.
 */
using System;

namespace PdfCenter.Infrastructure.Database.DTO
{
    public class Note
    {
        public string Content { get; set; }
        public DiagnosisFile DiagnosisFile { get; set; }
        public int DiagnosisFileId { get; set; }
        public int Id { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}
