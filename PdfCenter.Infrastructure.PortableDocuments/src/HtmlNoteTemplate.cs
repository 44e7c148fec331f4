/*
 * Builds a complete UTF-8 HTML page: the date in bold, then the content with its line breaks kept
 * by pre-wrap. Both values are HTML-encoded, so markup inside a note appears as text.
 */
using System.Net;

namespace PdfCenter.Infrastructure.PortableDocuments
{
    /// <summary>Builds the HTML page of one note.</summary>
    public static class HtmlNoteTemplate
    {
        public static string CreateHtmlNote(string content, string displayDateTime)
        {
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"/></head><body style=\"font-family:sans-serif\">"
                   + $"<p><b>{WebUtility.HtmlEncode(displayDateTime)}</b></p>"
                   + $"<div style=\"white-space:pre-wrap\">{WebUtility.HtmlEncode(content)}</div></body></html>";
        }
    }
}
