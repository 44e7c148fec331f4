/*
 * Single-row-per-update record of the schema version and when it changed.
 */
using System;

namespace PdfCenter.Infrastructure.Database.DTO
{
    public class DatabaseVersion
    {
        public int Id { get; set; }
        public DateTime UpdatedAt { get; set; }
        public string Version { get; set; }
    }
}
