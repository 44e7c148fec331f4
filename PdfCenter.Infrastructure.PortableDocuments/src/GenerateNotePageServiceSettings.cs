/*
 * Holds the two fixed values that note rendering and combining read: the folder for combined
 * documents and the tools path.
 */
namespace PdfCenter.Infrastructure.PortableDocuments
{
    public class GenerateNotePageServiceSettings : IGenerateNotePageServiceSettings
    {
        public GenerateNotePageServiceSettings(string documentTargetFolder, string toolsPath)
        {
            DocumentTargetFolder = documentTargetFolder;
            ToolsPath = toolsPath;
        }

        public string DocumentTargetFolder { get; }

        public string ToolsPath { get; }
    }
}
