/*
 * Converts user settings between the domain model and the database DTO, in both directions.
 */
using PdfCenter.Domain.Model;
using PdfCenter.Infrastructure.Database.DTO;

namespace PdfCenter.ApplicationServices
{
    public interface IUserSettingsRepositoryMapper
    {
        UserSettings FromDomain(UserSettingsModel userSettingsModel);

        UserSettingsModel FromDto(UserSettings userSettingsDto);
    }
}
