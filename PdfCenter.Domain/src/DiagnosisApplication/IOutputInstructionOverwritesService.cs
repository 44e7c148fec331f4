/*
 * Asynchronously fetches print and save override flags, as OutputInstructions, for one document
 * file path.
 */
using System.Threading.Tasks;
using PdfCenter.Domain.Model;

namespace PdfCenter.Domain.DiagnosisApplication;

public interface IOutputInstructionOverwritesService
{
  Task<OutputInstructions> GetOutputInstructionOverwriteData(string documentFilePath);
}
