/*
 * Contract for finding the output instruction that matches a given file name.
 */
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.ElveLin
{
    public interface IOutputInstructionOverwritesExtractor
    {
        Task<DocumentHandlingSettings> GetDocumentHandlingSettings(string fileName);
    }
}
