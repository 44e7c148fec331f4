/*
 * Resolves the output overwrite for a document path by stripping the directory and extension,
 * asking the extractor for a matching instruction and mapping it. When nothing matches, the result
 * is an OutputInstructions with both values null rather than null itself.
 */
using PdfCenter.Domain.DiagnosisApplication;
using PdfCenter.Domain.Model;
using SystemInterface.IO;
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.ElveLin
{
    public class OutputInstructionOverwritesService : IOutputInstructionOverwritesService
    {
        private readonly IOutputInstructionOverwritesExtractor _extractor;
        private readonly IPath _pathWrapper;
        private readonly IOutputInstructionOverwritesMapper _mapper;

        public OutputInstructionOverwritesService(IOutputInstructionOverwritesExtractor extractor, IPath pathWrapper, IOutputInstructionOverwritesMapper mapper)
        {
            _extractor = extractor;
            _pathWrapper = pathWrapper;
            _mapper = mapper;
        }

        public async Task<OutputInstructions> GetOutputInstructionOverwriteData(string documentFilePath)
        {
            // This is the default returned when the extractor finds no match, so callers always
            // receive an object.
            var outputInstructions = new OutputInstructions(null, null);
            // For "docs/report.pdf" this gives "report", the prefix the extractor compares against
            // each PdfFilename.
            var fileNameWithoutExtension = _pathWrapper.GetFileNameWithoutExtension(documentFilePath);
            DocumentHandlingSettings dto = await _extractor.GetDocumentHandlingSettings(fileNameWithoutExtension);

            if (dto != null)
            {
                outputInstructions = _mapper.FromDto(dto);
            }

            return outputInstructions;
        }
    }
}
