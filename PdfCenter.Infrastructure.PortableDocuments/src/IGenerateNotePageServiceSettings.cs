/*
 * Read-only folder settings shared by note rendering and document combining.
 */
namespace PdfCenter.Infrastructure.PortableDocuments
{
    public interface IGenerateNotePageServiceSettings
    {
        string DocumentTargetFolder { get; }

        string ToolsPath { get; }
    }
}
