/*
 * Turns a parsed instruction into the domain OutputInstructions, passing Print first and
 * GeneratePdf second; PdfFilename and SetAsDefault are not carried over.
 */
using PdfCenter.Domain.Model;

namespace PdfCenter.Infrastructure.ElveLin
{
    public interface IOutputInstructionOverwritesMapper
    {
        OutputInstructions FromDto(DocumentHandlingSettings dto);
    }
    public class OutputInstructionOverwritesMapper : IOutputInstructionOverwritesMapper
    {
        public OutputInstructions FromDto(DocumentHandlingSettings dto)
        {
            return new OutputInstructions(dto.Print, dto.GeneratePdf);
        }
    }
}
