/*
 * Provides shared System.Text.Json settings: case-insensitive property reads, trailing commas
 * allowed, indented output.
 */
using System.Text.Json;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService;

public static class GeneralSerializerOptions
{
    /// <summary>
    /// The expression body builds a new options object on every read, so one caller's changes never
    /// reach another.
    /// </summary>
    public static JsonSerializerOptions Options => new()
    {
        PropertyNameCaseInsensitive = true,
        AllowTrailingCommas = true,
        WriteIndented = true
    };
}
