/*
 * Asynchronously fetches the current user's data as a DiagnosisUserDto, taking no input.
 */
using System.Threading.Tasks;
using PdfCenter.Domain.Model;

namespace PdfCenter.Domain.DiagnosisApplication;

public interface IUserDataService
{
  Task<DiagnosisUserDto> GetCurrentUserData();
}
