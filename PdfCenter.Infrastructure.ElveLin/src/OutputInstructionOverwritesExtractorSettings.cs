/*
 * Carries the folder path that the extractor scans for .meta instruction files; it is fixed once
 * at construction and exposed read-only through the interface.
 */
namespace PdfCenter.Infrastructure.ElveLin
{
    public interface IOutputInstructionOverwritesExtractorSettings
    {
        string OutputInstructionsInputPath { get; }
    }

    public class OutputInstructionOverwritesExtractorSettings : IOutputInstructionOverwritesExtractorSettings
    {
        public string OutputInstructionsInputPath { get; }

        public OutputInstructionOverwritesExtractorSettings(string outputInstructionsInputPath)
        {
            OutputInstructionsInputPath = outputInstructionsInputPath;
        }
    }
}
